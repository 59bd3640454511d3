namespace LORRIRIA.Reports.DSViewStates
{
    /// <summary>
    /// Where the humidity ratio channel takes its temperature from: the chosen channels, or the
    /// two channels of an LCS device (named Device by one version's code and LCSDevice by the
    /// other's, one value that a saved report holds as 1).
    /// </summary>
    public enum TemperatureSource
    {
        Channels,
        Device,
        LCSDevice = Device
    }

    /// <summary>
    /// Where the humidity ratio channel takes its pressure from: a fixed value or a channel.
    /// </summary>
    public enum PressureSource
    {
        Value,
        Channel
    }
}
