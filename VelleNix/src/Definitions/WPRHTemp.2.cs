/*
 * Extends the humidity/temperature definition with a pressure channel, which goes after the
 * inherited channels.
 */
using VelleNix.Channels;

namespace VelleNix.Definitions
{
    /// <summary>
    /// Pressure/RH/Temperature 
    /// </summary>
    internal class WPRHTemp : WRHTemp
    {
        #region Constants

        internal const string NAME = "RFPRHTemp2000A";
        internal const string DESCRIPTION = "RFPRHTemp2000ADesc";

        #endregion

        /// <summary>
        /// Class Specific Definition
        /// </summary>
        protected override void InitializeName()
        {
            Name = NAME;
            Description = DESCRIPTION;
        }

        protected override void DefineChannels()
        {
            // This must run first: the inherited chain ends in WTemp, which assigns
            // ReadingByteLength outright, so calling it after the += below would wipe out the
            // pressure bytes.
            base.DefineChannels();

            var pressureChannel = new STPressureChannel();
            ReadingByteLength += pressureChannel.Length;
            MeasurementChannels.Add(pressureChannel);
        }
    }
}
