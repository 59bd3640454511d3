/*
 * Describes a one-channel process logger whose channel is built from the model subtype. Its
 * reading rates are loaded from 0.25, and its full name appends the sensor's range maximum and
 * unit label.
 */
using VelleNix.Channels;
using VelleNix.Properties;

namespace VelleNix.Definitions.Series101AR
{
    internal class Process101A22 : Device101A22Series
    {
        internal Process101A22(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            Name = Resources.Process101A22Name;
            Description = Resources.Process101A22Description;
        }
        protected override string GenerateFullName()
        {
            // Indexes channel 0, which throws if no channel has been added yet.
            return string.Format(Resources.FullNameTemplate, Name, MeasurementChannels[0].SensorRange.Maximum, MeasurementChannels[0].SensorUnit.Label);
        }

        protected override void IntializeSupportedReadingRates()
        {
            LoadReadingRates(.25);
        }

        protected override void DefineChannels()
        {
            var channel = new EnhancedProcessChannel((int)ModelInformation.Subtype);
            channel.HasEngineeringUnits = Features.HasEngineeringUnits;
            // Assigned rather than added, so the reading length is exactly this channel's length.
            ReadingByteLength = channel.Length;
            MeasurementChannels.Add(channel);
        }
    }
}
