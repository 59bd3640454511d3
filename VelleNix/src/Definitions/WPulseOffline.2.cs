/*
 * Offline pulse device with one little-endian pulse channel, engineering units enabled and a fixed
 * real-time feature set.
 */
using VelleNix.Channels;

namespace VelleNix.Definitions
{
    /// <summary>
    /// Pulse
    /// </summary>
    internal class WPulseOffline : BoardWMiWiDeviceOffline
    {

        #region Definition

        /// <summary>
        /// Class Specific Definition
        /// </summary>
        protected override void InitializeName()
        {
            Name = "Pulse2000A";
            Description = "Pulse2000ADesc";
        }

        protected override void InitializeRealtimeFeatures()
        {
            // This replaces Features.RealTime with a new instance. WState, WStateOffline and WWind
            // pass the same arguments.
            Features.RealTime = new Device.RealTimeFeatures(900, 1, true);
        }

        protected override void InitializeEngineeringUnitsFeature()
        {
            Features.HasEngineeringUnits = true;
        }

        protected override void DefineChannels()
        {
            var pulseChannel = new PulseChannel(Endianness.LittleEndian);
            // The channel takes the engineering-units flag as it stands when channels are defined,
            // after InitializeEngineeringUnitsFeature has set it only if that ran first.
            pulseChannel.HasEngineeringUnits = Features.HasEngineeringUnits;
            ReadingByteLength = pulseChannel.Length;
            MeasurementChannels.Add(pulseChannel);
        }

        #endregion
    }
}
