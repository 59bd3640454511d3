/*
 * Stores an OctPro channel mode as one byte holding the enum's numeric value.
 */
using VelleNix.Communications.OctPro;

namespace VelleNix.Configuration.OctPro {
    internal partial class ChannelModeConfigurationParameter : ConfigurationParameter<ChannelMode> {
        internal ChannelModeConfigurationParameter(int location)
            : base("Channel Mode", location, 1)
        {
        }

        protected override void TranslateToBytes() {
            ConfigBytes = new byte[] { (byte)Value };
        }

        protected override void TranslateToParameter(byte[] raw) {
            // Any byte value is cast, including ones with no named ChannelMode member.
            Value = (ChannelMode)raw[0];
        }

        internal override ConfigurationParameter Clone() {
            // The clone copies Value directly, rather than going through GetConfigClone and
            // Update.
            ChannelModeConfigurationParameter parameter = new ChannelModeConfigurationParameter(Location) {
                Value = Value
            };
            return parameter;
        }
    }
}
