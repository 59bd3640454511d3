/*
 * Strain-gauge channel mode that reports microstrain. It converts a signed count to a value by
 * dividing by DataSizeDivisor and scaling by 250.
 */
namespace VelleNix.Channels
{
    internal class StrainGaugeChannelModeInfo : OctProAnalogChannelModeInfo
    {
        /// <summary>
        /// ConvertToValue spans -250 to 250 over the full signed count.
        /// </summary>
        internal StrainGaugeChannelModeInfo(bool readingIncludesGain)
            : base(Units.Microstrain.Instance, Units.Microstrain.Instance, new Range(-250, 250), new Range(-250, 250), 0.001, readingIncludesGain)
        {
        }

        protected override double ConvertToValue(int reading, byte _)
        {
            // The byte argument is ignored. For example, a reading of DataSizeDivisor / 2 gives
            // 0.5 / 4 × 1000 = 125 µε.
            return (double)reading / DataSizeDivisor / 4 * 1000;
        }
    }
}
