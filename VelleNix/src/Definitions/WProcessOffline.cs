/*
 * Defines the offline process device: one process channel chosen by the model subtype, with
 * engineering units turned on and a full name built from that channel's range and unit.
 */
using VelleNix.Channels;

namespace VelleNix.Definitions
{
    internal class WProcessOffline : BoardWMiWiDeviceOffline
    {
        #region Properties

        /// <summary>
        /// Initializes the Name and Description of the device with values from device definitions.
        /// </summary>
        protected override void InitializeName()
        {
            Name = "RFProc2000A";
            Description = "RFProc2000ADesc";
        }

        protected override string GenerateFullName()
        {
            // Reads channel 0, so channels must be defined first; a maximum of 10 with unit label
            // V gives "RFProc2000A, 0 - 10 V".
            return string.Format("{0}, 0 - {1} {2}", Name, MeasurementChannels[0].SensorRange.Maximum, MeasurementChannels[0].SensorUnit.Label);
        }

        protected override void InitializeEngineeringUnitsFeature()
        {
            Features.HasEngineeringUnits = true;
        }

        protected override void DefineChannels()
        {
            var channel = new EnhancedProcessChannel((int)ModelInformation.Subtype);
            // Copies the current feature flag, so the channel sees true only if
            // InitializeEngineeringUnitsFeature ran before this.
            channel.HasEngineeringUnits = Features.HasEngineeringUnits;
            ReadingByteLength = channel.Length;
            MeasurementChannels.Add(channel);
        }

        #endregion
    }
}
