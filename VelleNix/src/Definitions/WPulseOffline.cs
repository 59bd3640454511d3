/*
 * Defines the offline pulse device: one little-endian pulse channel with engineering units on,
 * plus its own real-time feature settings.
 */
using VelleNix.Channels;

namespace VelleNix.Definitions
{
    internal class WPulseOffline : BoardWMiWiDeviceOffline
    {
        #region Properties

        /// <summary>
        /// Initializes the Name and Description of the device with values from device definitions.
        /// </summary>
        protected override void InitializeName()
        {
            Name = "RFPulse2000A";
            Description = "RFPulse2000ADesc";
        }

        protected override void InitializeRealtimeFeatures()
        {
            Features.RealTime = new RealTimeFeatures(900, 1, true);
        }

        protected override void InitializeEngineeringUnitsFeature()
        {
            Features.HasEngineeringUnits = true;
        }

        protected override void DefineChannels()
        {
            var channel = new PulseChannel(Endianness.LittleEndian);
            // Takes the flag set by InitializeEngineeringUnitsFeature, so that override must run
            // first.
            channel.HasEngineeringUnits = Features.HasEngineeringUnits;
            // With this as the only channel, its length is the whole reading length.
            ReadingByteLength = channel.Length;
            MeasurementChannels.Add(channel);
        }

        #endregion
    }
}
