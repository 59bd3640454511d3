/*
 * Describes the 101-A process board: one enhanced process channel whose variant follows the model
 * subtype, a full name built from that channel's sensor range and unit, and reading rates loaded
 * from 0.25. DefineChannels must run before GenerateFullName, which reads channel 0.
 */
using VelleNix.Channels;
using MTCommon;
using VelleNix.Properties;

namespace VelleNix
{
    internal class Process101A : Device_BoardR
    {
        // The factory hands this class the older boards of its model by major revision, so
        // the logger's own revision is the one supported.
        internal Process101A(ModelInformation modelInformation)
            : base(modelInformation, new ModelInformation.SupportedRevisions(modelInformation.Revision.Major, modelInformation.Revision.Minor, modelInformation.Revision.Minor), false, true)
        {
        }

        protected override void InitializeName()
        {
            Name = "Process Products 101-A";
            Description = "Process";
        }

        protected override string GenerateFullName()
        {
            // The number and unit are joined without a space, so a maximum of 100 in psi gives
            // "Process Products 101-A 100psi".
            return string.Format("{0} {1}{2}", Name, MeasurementChannels[0].SensorRange.Maximum, MeasurementChannels[0].SensorUnit.Label);
        }

        protected override void DefineChannels()
        {
            Channel channel = new EnhancedProcessChannel((int)ModelInformation.Subtype);
            channel.HasEngineeringUnits = Features.HasEngineeringUnits;
            // With only one channel, a reading is exactly that channel's byte length.
            ReadingByteLength = channel.Length;
            MeasurementChannels.Add(channel);
        }

        protected override void IntializeSupportedReadingRates()
        {
            LoadReadingRates(0.25);
        }
    }
}
