namespace VelleNix
{
    using VelleNix.Channels;
    using VelleNix.Configuration;
    using MTCommon.Extensions;
    using System;

    /// <summary>
    /// Devices trigger setting configuration class.
    /// </summary>
    internal partial class PRTrans1000TriggerSettingsConfigParameter : TriggerSettingsConfigParameter
    {
        /// <summary>
        /// Returns a new object that is a deep copy of this instance.
        /// </summary>
        /// <returns>Clone object.</returns>
        internal override ConfigurationParameter Clone()
        {
            // Both the settings and the raw config bytes are carried over, the settings through
            // Clone and the bytes through Update on the new instance.
            var configParameter = new PRTrans1000TriggerSettingsConfigParameter(Location, Length, Channels)
            {
                Settings = Settings.Clone(),
            };
            configParameter.Update(GetConfigClone());
            return configParameter;
        }

        /// <summary>
        /// Round a trigger setting.
        /// </summary>
        /// <param name="value">Number to round</param>
        /// <param name="channel">Setpoint channel.</param>
        /// <returns>The rounded setting.</returns>
        internal double RoundSetting(double value, Channel channel)
        {
            // Encoding then decoding snaps a value to one of the 256 steps the device can store.
            return TranslateByteToSetting(TranslateSettingToByte(value, channel), channel);
        }

        /// <summary>
        /// Translate the Setting to a Parameter.
        /// </summary>
        /// <param name="start">Start Byte location.</param>
        /// <param name="channel">Channel object.</param>
        /// <param name="bytes">Bytes array.</param>
        /// <returns>Parameter double.</returns>
        protected override double TranslateSettingToParameter(int start, Channel channel, byte[] bytes)
        {
            // Each setpoint takes exactly one byte at its location.
            return TranslateByteToSetting(bytes[start], channel);
        }

        /// <summary>
        /// Translates the double setting to a byte and inserts into the config bytes.
        /// </summary>
        /// <param name="location">Start byte location.</param>
        /// <param name="setting">Number setting.</param>
        /// <param name="channel">Setpoint channel.</param>
        protected override void TranslateSettingToBytes(int location, double setting, Channel channel)
        {
            // The modified array is assigned back through ConfigBytes rather than relying on the
            // getter returning the stored array.
            byte[] bytes = ConfigBytes;
            bytes[location] = TranslateSettingToByte(setting, channel);
            ConfigBytes = bytes;
        }

        /// <summary>
        /// Translate a byte into a trigger setting.
        /// </summary>
        /// <param name="num">Trigger setting byte.</param>
        /// <param name="channel">Setpoint channel.</param>
        /// <returns>Trigger setting double.</returns>
        private double TranslateByteToSetting(byte num, Channel channel)
        {
            // Byte 128 is zero, and each step is 2.5 × ReferenceRange / 256 before calibration.
            // With ReferenceRange 10, byte 192 decodes to 6.25.
            double setting = 2.5 * channel.ReferenceRange * ((num - 128) / 256d);
            setting = channel.Calibrate(setting);
            setting = channel.Clamp(setting);
            setting = channel.Round(setting);
            return setting.ForceRounding();
        }

        /// <summary>
        /// Translates a trigger setting to a byte.
        /// </summary>
        /// <param name="num">Trigger setting.</param>
        /// <param name="channelConfigParameter">Setpoint channel.</param>
        /// <returns>Byte representing setting.</returns>
        private byte TranslateSettingToByte(double num, Channel channelConfigParameter)
        {
            // Inverse of the decode: calibration is removed before scaling. With ReferenceRange
            // 10, the value 6.25 gives byte 192.
            num = channelConfigParameter.Decalibrate(num);
            num = channelConfigParameter.Clamp(num);
            if (Math.Abs(num / channelConfigParameter.ReferenceRange) >= 1000)
            {
                throw new ArgumentOutOfRangeException("Setting outside of channel range.");
            }

            int chanSetting = (int)Math.Round((num / (2.5 * channelConfigParameter.ReferenceRange) * 256) + 128);

            // Results outside the byte range saturate at 0 or 255 instead of wrapping.
            if (chanSetting < 0)
            {
                chanSetting = 0;
            }
            else if (chanSetting > 255)
            {
                chanSetting = 255;
            }

            return (byte)chanSetting;
        }
    }
}
