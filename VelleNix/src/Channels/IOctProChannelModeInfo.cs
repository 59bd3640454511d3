using VelleNix.Units;

namespace VelleNix.Channels
{
    /// <summary>
    /// The units, ranges and reading conversion of one OctPro channel mode.
    /// </summary>
    internal interface IOctProChannelModeInfo
    {
        Unit SensorUnit { get; }

        Unit DisplayUnit { get; }

        Range SensorRange { get; }

        Range DisplayClampingRange { get; }

        double Resolution { get; }

        double ConvertToSensorReading(byte[] data);
    }
}
