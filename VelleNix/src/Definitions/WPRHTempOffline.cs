using VelleNix.Channels;

namespace VelleNix.Definitions
{
    /// <summary>
    /// RFPRHTemp2000A with MiWi and SST Comm stack
    /// </summary>
    internal class WPRHTempOffline : WRHTempOffline
    {
        internal WPRHTempOffline(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        #region Properties

        /// <summary>
        /// Initializes the Name and Description of the device with values from device definitions.
        /// </summary>
        protected override void InitializeName()
        {
            Name = "RFPRHTemp2000A";
            Description = "RFPRHTemp2000ADesc";
        }

        /// <summary>
        /// Initializes Channels.
        /// </summary>
        protected override void DefineChannels()
        {
            // Base adds temperature then humidity; pressure goes last and its length is added to
            // their total.
            base.DefineChannels();

            Channel channel = new STPressureChannel();
            ReadingByteLength += channel.Length;
            MeasurementChannels.Add(channel);
        }

        #endregion
    }
}
