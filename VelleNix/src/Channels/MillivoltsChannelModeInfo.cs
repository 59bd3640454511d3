using VelleNix.Units;
using MTCommon;

namespace VelleNix.Channels
{
    /// <summary>
    /// The 50 mV and 100 mV voltage modes: the reading is the millivolts the base converts.
    /// </summary>
    internal class MillivoltsChannelModeInfo : OctProAnalogChannelModeInfo
    {
        internal MillivoltsChannelModeInfo(bool readingIncludesGain)
            : base(Millivolts.Instance, Millivolts.Instance, new Range(-100, 100), new Range(-100, 100), 0.001, readingIncludesGain)
        {
        }
    }
}
