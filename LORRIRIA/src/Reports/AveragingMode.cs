namespace LORRIRIA.Reports.DSViewStates
{
    /// <summary>
    /// How a multi-channel math channel takes a channel's value at a time between its readings.
    /// </summary>
    public enum AveragingMode
    {
        Interpolation,
        ValueLast
    }
}
