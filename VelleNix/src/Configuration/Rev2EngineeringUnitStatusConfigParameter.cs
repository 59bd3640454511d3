/*
 * Keeps only the enabled flag of the engineering unit status, stored as bit 7 of a single byte.
 * Decoding ignores the other bits, and encoding writes them as zero.
 */
using MTCommon.Extensions;

namespace VelleNix.Configuration
{
    internal partial class Rev2EngineeringUnitStatusConfigParameter : EngineeringUnitStatusConfigParameter
    {
        internal Rev2EngineeringUnitStatusConfigParameter(int location)
            : base(location)
        {
        }

        protected override void TranslateToParameter(byte[] bytes)
        {
            Status.Enabled = bytes[0].BitTest(7);
        }

        protected override void TranslateToBytes()
        {
            ConfigBytes = new[]
            {
                default(byte).BitSet(7, Status.Enabled)
            };
        }

        internal override ConfigurationParameter Clone()
        {
            var clone = new Rev2EngineeringUnitStatusConfigParameter(Location);
            // The clone is seeded with a copy of the current configuration bytes.
            clone.Update(GetConfigClone());
            return clone;
        }
    }
}
