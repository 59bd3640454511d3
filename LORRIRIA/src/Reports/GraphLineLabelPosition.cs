namespace LORRIRIA.Reports
{
    /// <summary>
    /// Which side of a graph line its label sits on: above a horizontal line or left of a vertical
    /// one, or below / right of it. A label starts on the first side.
    /// </summary>
    public enum GraphLineLabelPosition
    {
        TopLeft,
        BottomRight,
        Top = TopLeft
    }
}
