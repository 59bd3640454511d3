using VelleNix.Channels;

namespace VelleNix.Definitions
{
    /// <summary>
    /// RFState2000A with MiWi and SST Comm stack
    /// </summary>
    internal class WState : BoardWMiWiDevice
    {
        #region Constants

        /// <summary>
        /// Device's default description.
        /// </summary>
        internal const string DESCRIPTION = "RFState2000ADesc";

        #endregion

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
            // Same real-time settings as the pulse and wind models.
            Features.RealTime = new RealTimeFeatures(900, 1, true);
        }

        /// <summary>
        /// Initializes Channels.
        /// </summary>
        protected override void DefineChannels()
        {
            var channel = new StateChannel();
            // Only one channel, so "=" sets the whole reading size.
            ReadingByteLength = channel.Length;
            MeasurementChannels.Add(channel);
            // This model reserves no calibration bytes.
            CalibrationByteLength = 0;
        }

        #endregion
    }
}
