/*
 * Single state-channel device with a fixed real-time feature set and a calibration byte length of
 * zero.
 */
using VelleNix.Channels;

namespace VelleNix.Definitions
{
    /// <summary>
    /// MGRFState-2AT
    /// </summary>
    internal class WState : BoardWMiWiDevice
    {
        #region Constants

        internal const string DESCRIPTION = "RFState2000ADesc";

        #endregion

        /// <summary>
        /// Class Specific Definition
        /// </summary>
        protected override void InitializeName()
        {
            Name = "RFState2000A";
            Description = DESCRIPTION;
        }

        protected override void InitializeRealtimeFeatures()
        {
            Features.RealTime = new Device.RealTimeFeatures(900, 1, true);
        }

        protected override void DefineChannels()
        {
            var stateChannel = new StateChannel();

            // The reading length is exactly the length of the one state channel.
            ReadingByteLength = stateChannel.Length;
            MeasurementChannels.Add(stateChannel);
            // Calibration length is set to zero here, replacing whatever value it held before this
            // method ran.
            CalibrationByteLength = 0;
        }
    }
}
