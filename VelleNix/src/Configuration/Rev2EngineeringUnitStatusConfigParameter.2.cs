using MTCommon.Extensions;

namespace VelleNix.Configuration
{
    internal partial class Rev2EngineeringUnitStatusConfigParameter : EngineeringUnitStatusConfigParameter
    {
        /// <summary>
        /// Dictates according to the device associated with this configuration parameter
        /// how to interpret the given configuration data
        /// </summary>
        protected override void TranslateToParameter(byte[] parameter)
        {
            // Only bit 7 of the first byte carries the enabled flag. The other bits are ignored.
            Status.Enabled = parameter[0].BitTest(7);
        }

        /// <summary>
        /// Dictates according to the device associated with this configuration parameter
        /// how to turn the value of this parameter into the byte[] that the device understands
        /// </summary>
        protected override void TranslateToBytes()
        {
            // Starting from zero clears every bit except bit 7, so no other flags are written back
            // to the device.
            ConfigBytes = new byte[] { ((byte)0).BitSet(7, Status.Enabled) };
        }

        internal override ConfigurationParameter Clone()
        {
            var clone = new Rev2EngineeringUnitStatusConfigParameter(Location);
            clone.Update(GetConfigClone());

            return clone;
        }
    }
}
