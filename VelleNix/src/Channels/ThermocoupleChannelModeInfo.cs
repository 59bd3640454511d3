using VelleNix.Units;
using MTCommon;

namespace VelleNix.Channels
{
    /// <summary>
    /// The thermocouple modes: the reading is thermocouple millivolts; the channel takes the
    /// temperature range, resolution and display unit from the thermocouple type.
    /// </summary>
    internal class ThermocoupleChannelModeInfo : OctProAnalogChannelModeInfo
    {
        internal ThermocoupleChannelModeInfo(bool readingIncludesGain)
            : base(TCMillivolts.Instance, TemperatureC.Instance, new Range(-75, 75), new Range(-75, 75), 0.0005, readingIncludesGain)
        {
        }
    }
}
