/*
 * Single voltage-channel device with engineering units enabled. The channel is built from the
 * model subtype, and its range maximum feeds the generated full name.
 */
using VelleNix.Channels;

namespace VelleNix.Definitions
{
    /// <summary>
    /// Voltage
    /// </summary>
    internal class WVolt : BoardWMiWiDevice
    {
        #region Constants

        internal const string DESCRIPTION = "RFVolt2000ADesc";

        #endregion

        /// <summary>
        /// Class Specific Definition
        /// </summary>
        protected override void InitializeName()
        {
            Name = "RFVolt2000A";
            Description = DESCRIPTION;
        }

        protected override string GenerateFullName()
        {
            // This reads the first channel's range maximum with up to four decimals, then appends
            // the unit label. For example, 2.5 gives "RFVolt2000A 2.5V" and 1.23456 gives
            // "RFVolt2000A 1.2346V".
            return string.Format("{0} {1:0.####}V {2}", Name, MeasurementChannels[0].SensorRange.Maximum, MeasurementChannels[0].SensorUnit.Label);
        }

        protected override void InitializeEngineeringUnitsFeature()
        {
            Features.HasEngineeringUnits = true;
        }

        protected override void DefineChannels()
        {
            var voltageChannel = new EnhancedVoltageChannel((int)ModelInformation.Subtype);
            // This copies the engineering-units flag as it is when this runs.
            voltageChannel.HasEngineeringUnits = Features.HasEngineeringUnits;
            ReadingByteLength = voltageChannel.Length;
            MeasurementChannels.Add(voltageChannel);
        }
    }
}
