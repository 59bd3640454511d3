namespace LORRIRIA.Reports.Statistics.StatTypes
{
    /// <summary>
    /// How the change over time is found: from the first and last values, or from the
    /// least-squares slope of all of them.
    /// </summary>
    public enum LineFitMethod
    {
        Absolute,
        LeastSquares
    }

    /// <summary>
    /// The time unit a change is given per; each value is its length in seconds.
    /// </summary>
    public enum Duration
    {
        Second = 1,
        Minute = 60,
        Hour = 3600,
        Day = 86400
    }
}
