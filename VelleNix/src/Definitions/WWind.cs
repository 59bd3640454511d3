using VelleNix.Channels;

namespace VelleNix.Definitions
{
    /// <summary>
    /// RFWind2000A with MiWi and SST Comm stack
    /// </summary>
    internal class WWind : BoardWMiWiDevice
    {
        #region Constants

        /// <summary>
        /// Device's default description.
        /// </summary>
        internal const string DESCRIPTION = "RFWind2000ADesc";

        #endregion

        #region Properties

        /// <summary>
        /// Initializes the Name and Description of the device with values from device definitions.
        /// </summary>
        protected override void InitializeName()
        {
            Name = "RFWind2000A";
            Description = "RFWind2000ADesc";
        }

        protected override void InitializeRealtimeFeatures()
        {
            // Same real-time settings as the pulse and state models.
            Features.RealTime = new RealTimeFeatures(900, 1, true);
        }

        /// <summary>
        /// Initializes Channels.
        /// </summary>
        protected override void DefineChannels()
        {
            Channel channel = new WindChannel();
            // A single channel, so its length is the full reading size.
            ReadingByteLength = channel.Length;
            MeasurementChannels.Add(channel);
        }

        #endregion
    }
}
