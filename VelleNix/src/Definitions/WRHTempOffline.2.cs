/*
 * Offline counterpart of WRHTemp that adds a humidity channel after the inherited temperature
 * probe.
 */
using VelleNix.Channels;

namespace VelleNix.Definitions
{
    /// <summary>
    /// Humidity/Temperature 
    /// </summary>
    internal class WRHTempOffline : WTempOffline
    {
        #region Definition

        /// <summary>
        /// Class Specific Definition
        /// </summary>
        protected override void InitializeName()
        {
            // These are the same literals as in WRHTemp; changing one class leaves the other
            // unchanged.
            Name = "RFRHTemp2000A";
            Description = "RFRHTemp2000ADesc";
        }

        protected override void DefineChannels()
        {
            // This must come before the += because WTempOffline assigns ReadingByteLength
            // outright.
            base.DefineChannels();

            var rhChannel = new HoneywellDigitalHumidity();
            rhChannel.SetSensorRange(0, 95);

            ReadingByteLength += rhChannel.Length;
            MeasurementChannels.Add(rhChannel);
        }

        #endregion
    }
}
