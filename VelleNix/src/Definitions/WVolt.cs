using VelleNix.Channels;

namespace VelleNix.Definitions
{
    /// <summary>
    /// RFVolt2000A with MiWi and SST Comm stack
    /// </summary>
    internal class WVolt : BoardWMiWiDevice
    {
        #region Constants

        /// <summary>
        /// Device's default description.
        /// </summary>
        internal const string DESCRIPTION = "RFVolt2000ADesc";

        #endregion

        #region Properties

        /// <summary>
        /// Initializes the Name and Description of the device with values from device definitions.
        /// </summary>
        protected override void InitializeName()
        {
            Name = "RFVolt2000A";
            Description = "RFVolt2000ADesc";
        }

        protected override string GenerateFullName()
        {
            // Reads only the first channel, so channels must already be defined. For example, a
            // maximum of 10 with unit label X gives "RFVolt2000A, 0 - 10 X".
            return string.Format("{0}, 0 - {1} {2}", Name, MeasurementChannels[0].SensorRange.Maximum, MeasurementChannels[0].SensorUnit.Label);
        }

        protected override void InitializeEngineeringUnitsFeature()
        {
            Features.HasEngineeringUnits = true;
        }

        /// <summary>
        /// Initializes Channels.
        /// </summary>
        protected override void DefineChannels()
        {
            // The subtype from ModelInformation selects the voltage channel variant, so it must be
            // known before channels are defined.
            var channel = new EnhancedVoltageChannel((int)ModelInformation.Subtype);
            // The flag's value is copied here; later changes to Features do not reach the channel.
            channel.HasEngineeringUnits = Features.HasEngineeringUnits;
            ReadingByteLength = channel.Length;
            MeasurementChannels.Add(channel);
        }
        #endregion
    }
}
