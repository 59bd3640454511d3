/*
 * Offline counterpart of WVolt with the same name, full-name format, engineering-units setting and
 * subtype-based voltage channel.
 */
using VelleNix.Channels;

namespace VelleNix.Definitions
{
    /// <summary>
    /// Voltage
    /// </summary>
    internal class WVoltOffline : BoardWMiWiDeviceOffline
    {
        #region Definition

        /// <summary>
        /// Class Specific Definition
        /// </summary>
        protected override void InitializeName()
        {
            Name = "RFVolt2000A";
            Description = "RFVolt2000ADesc";
        }

        protected override string GenerateFullName()
        {
            // This indexes MeasurementChannels[0], so the list must already hold a channel. With a
            // maximum of 10, the text is "RFVolt2000A 10V" plus the unit label.
            return string.Format("{0} {1:0.####}V {2}", Name, MeasurementChannels[0].SensorRange.Maximum, MeasurementChannels[0].SensorUnit.Label);
        }

        protected override void InitializeEngineeringUnitsFeature()
        {
            Features.HasEngineeringUnits = true;
        }

        protected override void DefineChannels()
        {
            var voltageChannel = new EnhancedVoltageChannel((int)ModelInformation.Subtype);
            // The channel gets the flag's value at this point; nothing here passes later changes
            // on to it.
            voltageChannel.HasEngineeringUnits = Features.HasEngineeringUnits;
            ReadingByteLength = voltageChannel.Length;
            MeasurementChannels.Add(voltageChannel);
        }

        #endregion
    }
}
