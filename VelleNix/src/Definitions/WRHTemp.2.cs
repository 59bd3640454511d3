/*
 * Adds a humidity channel after the temperature probe inherited from WTemp.
 */
using VelleNix.Channels;

namespace VelleNix.Definitions
{
    /// <summary>
    /// Humidity/Temperature 
    /// </summary>
    internal class WRHTemp : WTemp
    {
        #region Constants

        internal const string DESCRIPTION = "RFRHTemp2000ADesc";

        #endregion
        /// <summary>
        /// Class Specific Definition
        /// </summary>
        protected override void InitializeName()
        {
            // Name is a literal while Description uses the constant. WRHTempOffline repeats both
            // strings, so an edit here does not reach it.
            Name = "RFRHTemp2000A";
            Description = DESCRIPTION;
        }

        protected override void DefineChannels()
        {
            // This runs first because WTemp assigns ReadingByteLength, which the += below then
            // extends.
            base.DefineChannels();

            var rhChannel = new HoneywellDigitalHumidity();
            rhChannel.SetSensorRange(0, 95);

            ReadingByteLength += rhChannel.Length;
            MeasurementChannels.Add(rhChannel);
        }

    }
}
