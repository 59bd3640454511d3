/*
 * Describes a one-channel voltage logger whose channel is built from the model subtype. Its
 * reading rates are loaded from 0.25, and its full name appends the sensor's range maximum and
 * unit label.
 */
using VelleNix.Channels;
using VelleNix.Properties;

namespace VelleNix.Definitions.Series101AR
{
    internal class Volt101A22 : Device101A22Series
    {
        internal Volt101A22(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            Name = Resources.Volt101A22Name;
            Description = Resources.Volt101A22Description;
        }
        protected override string GenerateFullName()
        {
            // Indexes channel 0, which must exist by the time the name is generated.
            return string.Format(Resources.FullNameTemplate, Name, MeasurementChannels[0].SensorRange.Maximum, MeasurementChannels[0].SensorUnit.Label);
        }
        protected override void IntializeSupportedReadingRates()
        {
            LoadReadingRates(.25);
        }

        protected override void DefineChannels()
        {
            var channel = new EnhancedVoltageChannel((int)ModelInformation.Subtype);
            channel.HasEngineeringUnits = Features.HasEngineeringUnits;
            // Assigned, so the reading length equals this channel's length.
            ReadingByteLength = channel.Length;
            MeasurementChannels.Add(channel);
        }

    }
}
