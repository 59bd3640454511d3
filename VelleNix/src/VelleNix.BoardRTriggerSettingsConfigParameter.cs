using VelleNix.Channels;
using VelleNix.Configuration;

namespace VelleNix
{
    partial class RawBoardRTriggerSettingsConfigParameter : BoardRTriggerSettingsConfigParameter
    {
        internal RawBoardRTriggerSettingsConfigParameter(int location, int length, Channel[] channels)
            : base(location, length, channels)
        {
        }

        /// <summary>
        /// Creates a copy of this RawBoardRTriggerSettingsConfigParameter
        /// </summary>
        /// <returns>A copy of this RawBoardRTriggerSettingsConfigParameter</returns>
        internal override ConfigurationParameter Clone()
        {
            // Rebuilt with the same location, length and channels, then loaded with the current
            // config.
            RawBoardRTriggerSettingsConfigParameter param = new RawBoardRTriggerSettingsConfigParameter(Location, Length, this.Channels);
            param.Update(GetConfigClone());
            return param;
        }

        /// <summary>
        /// Translate the setting from config to a double
        /// </summary>
        /// <param name="index">The location to start retrieving bytes from the config.</param>
        /// <param name="channel">The channel in which to pull the setting</param>
        /// <param name="config">The config from which to retrieve the setting</param>
        /// <returns>the setting</returns>
        protected override double TranslateSettingToParameter(int index, Channel channel, byte[] config)
        {
            // Unlike the alarm parameter, the slot width here equals the channel length, with no
            // padding.
            int length = channel.Length;
            byte[] thresholdByte = new byte[length];

            System.Array.Copy(config, index, thresholdByte, 0, length);
            double threshold = channel.TranslateBytesToReading(thresholdByte, 0);
            threshold = channel.Clamp(threshold);

            return threshold;
        }

        /// <summary>
        /// Clamps the setting, encodes it with the channel's own byte length and writes it at
        /// index.
        /// </summary>
        protected override void TranslateSettingToBytes(int index, double setting, Channel channel)
        {
            setting = channel.Clamp(setting);

            int length = channel.Length;

            byte[] temp = new byte[length];
            byte[] thresholdBytes = new byte[length];
            temp = channel.TranslateReadingToBytes(temp, setting, 0);
            temp.CopyTo(thresholdBytes, 0);
            // The whole array is fetched, patched and assigned back; bytes outside index to index
            // + length stay unchanged.
            byte[] config = this.ConfigBytes;
            System.Array.Copy(thresholdBytes, 0, config, index, length);
            ConfigBytes = config;
        }
    }
}
