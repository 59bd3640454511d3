using VelleNix.Channels;
namespace VelleNix.Definitions
{
    /// <summary>
    /// RFVolt2000A with MiWi and SST Comm stack
    /// </summary>
    internal class WVoltOffline : BoardWMiWiDeviceOffline
    {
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
            // Uses only the first channel's maximum and unit label, e.g. a maximum of 10 with
            // label X gives "RFVolt2000A, 0 - 10 X".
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
            // The channel variant depends on the subtype cast to int.
            var channel = new EnhancedVoltageChannel((int)ModelInformation.Subtype);
            // The flag's value is copied once at definition time.
            channel.HasEngineeringUnits = Features.HasEngineeringUnits;
            ReadingByteLength = channel.Length;
            MeasurementChannels.Add(channel);
        }

        #endregion
    }
}
