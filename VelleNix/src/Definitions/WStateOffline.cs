using VelleNix.Channels;
namespace VelleNix.Definitions
{
    /// <summary>
    /// RFState2000A with MiWi and SST Comm stack
    /// </summary>
    internal class WStateOffline : BoardWMiWiDeviceOffline
    {
        #region Properties

        /// <summary>
        /// Initializes the Name and Description of the device with values from device definitions.
        /// </summary>
        protected override void InitializeName()
        {
            Name = "RFState2000A";
            Description = "RFState2000ADesc";
        }

        protected override void InitializeRealtimeFeatures()
        {
            // Same real-time settings as the online state model.
            Features.RealTime = new RealTimeFeatures(900, 1, true);
        }

        /// <summary>
        /// Initializes Channels.
        /// </summary>
        protected override void DefineChannels()
        {
            var channel = new StateChannel();
            // A single channel makes up the whole reading.
            ReadingByteLength = channel.Length;
            MeasurementChannels.Add(channel);
            // No calibration bytes are reserved for this model.
            CalibrationByteLength = 0;
        }

        #endregion
    }
}
