/*
 * Offline counterpart of WState with the same channel, real-time arguments and zero calibration
 * length. The description reuses WState.DESCRIPTION, but the name is a separate literal.
 */
using VelleNix.Channels;

namespace VelleNix.Definitions
{
    /// <summary>
    /// State
    /// </summary>
    internal class WStateOffline : BoardWMiWiDeviceOffline
    {

        #region Definition

        /// <summary>
        /// Class Specific Definition
        /// </summary>
        protected override void InitializeName()
        {
            // Renaming WState would not change this literal, so the two names must be edited
            // together.
            Name = "RFState2000A";
            Description = WState.DESCRIPTION;
        }

        protected override void InitializeRealtimeFeatures()
        {
            Features.RealTime = new Device.RealTimeFeatures(900, 1, true);
        }

        protected override void DefineChannels()
        {
            var stateChannel = new StateChannel();

            ReadingByteLength = stateChannel.Length;
            MeasurementChannels.Add(stateChannel);
            CalibrationByteLength = 0;
        }

        #endregion
    }
}
