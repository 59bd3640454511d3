namespace LORRIRIA.Reports.DSViewStates
{
    /// <summary>
    /// Where the humidity ratio channel takes its temperature from.
    /// </summary>
    public enum TemperatureSource
    {
        Channels,
        Device,
        LCSDevice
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
