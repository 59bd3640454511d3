/*
 * Mode info for resistance modes. Readings are in TempOhms and displayed as TemperatureC, and each
 * one is the inherited millivolt conversion scaled by a per-mode gain.
 */
namespace VelleNix.Channels
{
    #region NameSpaces

    using VelleNix.Units;

    using MTCommon;

    #endregion

    internal class OhmsChannelModeInfo : OctProAnalogChannelModeInfo
    {
        private readonly double gain;

        internal OhmsChannelModeInfo(Range sensorRange, Range clampingRange, double resolution, double gain,
            bool lrChannelEnable)
            : base(TempOhms.Instance, TemperatureC.Instance, sensorRange, clampingRange, resolution, lrChannelEnable)
        {
            this.gain = gain;
        }

        protected override double ConvertToValue(int signedCounts, byte unsignedCounts)
        {
            // The reading is millivolts × gain / MillivoltsRange. For example, when the millivolts
            // equal MillivoltsRange, the result is the gain itself.
            return this.ConvertToMillivolts(signedCounts, unsignedCounts) * this.gain / this.MillivoltsRange;
        }
    }
}
