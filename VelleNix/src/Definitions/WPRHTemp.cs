using VelleNix.Channels;

namespace VelleNix.Definitions
{
    /// <summary>
    /// RFPRHTemp2000A with MiWi and SST Comm stack
    /// </summary>
    internal class WPRHTemp : WRHTemp
    {
        internal WPRHTemp(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        #region Constants

        /// <summary>
        /// Device's default name.
        /// </summary>
        internal new const string NAME = "RFPRHTemp2000A";

        /// <summary>
        /// Device's default description.
        /// </summary>
        internal const string DESCRIPTION = "RFPRHTemp2000ADesc";

        #endregion

        #region Properties

        /// <summary>
        /// Initializes the Name and Description of the device with values from device definitions.
        /// </summary>
        protected override void InitializeName()
        {
            Name = NAME;
            Description = DESCRIPTION;
        }

        /// <summary>
        /// Initializes Channels.
        /// </summary>
        protected override void DefineChannels()
        {
            // Must run first. The base chain assigns ReadingByteLength with "=" for temperature
            // and then adds humidity, so calling it after the pressure channel would drop the
            // pressure bytes.
            base.DefineChannels();

            Channel channel = new STPressureChannel();
            // Uses "+=" so the temperature and humidity bytes counted by the base stay in the
            // total.
            ReadingByteLength += channel.Length;
            MeasurementChannels.Add(channel);
        }
        #endregion
    }
}
