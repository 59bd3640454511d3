namespace LORRIRIA.Reports
{
    /// <summary>
    /// Handles a time marker moving to a new time.
    /// </summary>
    public delegate void MarkerTimeChangedEventHandler(TimeMarker marker, MarkerTimeChangedEventArgs e);
}
