/*
 * Replaces the last channel the base defined, taken to be the analog humidity channel, with a
 * digital humidity channel ranged 0-95. It subtracts the old channel's length and adds the new
 * one's, so ReadingByteLength stays the sum of the channel lengths.
 */
using VelleNix.Channels;
using VelleNix.Properties;

namespace VelleNix
{
    internal class RHTemp101A_r4 : RHTemp101A
    {
        internal RHTemp101A_r4(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        #region Protected Methods

        protected override void DefineChannels()
        {
            base.DefineChannels();

            // Delete original humidity channel and replace with a digital one
            this.ReadingByteLength -= this.MeasurementChannels[this.MeasurementChannels.Count - 1].Length;

            Channel humidity = new HoneywellDigitalHumidity();
            humidity.SetSensorRange(0, 95);
            this.ReadingByteLength += humidity.Length;
            this.MeasurementChannels[this.MeasurementChannels.Count - 1] = humidity;
        }

        #endregion // Protected Methods
    }
}
