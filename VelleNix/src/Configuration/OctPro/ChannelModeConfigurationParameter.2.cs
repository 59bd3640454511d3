/*
 * Stores a ChannelMode as one byte, casting directly in both directions.
 */
using VelleNix.Communications.OctPro;

namespace VelleNix.Configuration.OctPro
{
    internal class ChannelModeConfigurationParameter : ConfigurationParameter<ChannelMode>
    {
        protected override void TranslateToBytes()
        {
            // The unchecked cast keeps only the low byte of the enum value.
            this.ConfigBytes = new byte[] { (byte) this.Value };
        }

        protected override void TranslateToParameter(byte[] converted)
        {
            this.Value = (ChannelMode) converted[0];
        }

        internal override ConfigurationParameter Clone()
        {
            ChannelModeConfigurationParameter chanmode = new ChannelModeConfigurationParameter(Location);
            // Copies Value directly rather than through GetConfigClone and Update, as the other
            // parameters do.
            chanmode.Value = this.Value;
            return chanmode;
        }
    }
}
