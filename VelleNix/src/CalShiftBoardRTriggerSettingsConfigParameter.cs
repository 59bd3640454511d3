using VelleNix.Channels;
using VelleNix.Configuration;
using MTCommon.Extensions;
using System;

namespace VelleNix
{
    /// <summary>
    /// A board level module to translate values stored in configuration.
    /// </summary>
    internal partial class CalShiftBoardRTriggerSettingsConfigParameter : BoardRTriggerSettingsConfigParameter
    {
        internal CalShiftBoardRTriggerSettingsConfigParameter(int location, int length, Channel[] channels)
            : base(location, length, channels)
        {
        }

        internal override ConfigurationParameter Clone()
        {
            // The clone shares the same Channels instance, and its config is copied through
            // Update.
            CalShiftBoardRTriggerSettingsConfigParameter clone = new CalShiftBoardRTriggerSettingsConfigParameter(this.Location, this.Length, this.Channels);
            clone.Update(GetConfigClone());
            return clone;
        }

        /// <summary>
        /// Translates a range of device bytes to an TriggerSettings reading.
        /// </summary>
        /// <param name="offset">The offset to start from.</param>
        /// <param name="channel">The channel, which contains the length to copy.</param>
        /// <param name="config">The bytes to copy from.</param>
        /// <returns>The value from bytes.</returns>
        protected override double TranslateSettingToParameter(int offset, Channel channel, byte[] config)
        {
            int length = channel.Length;
            byte[] deviceConvert = new byte[length];
            byte[] configEdit = new byte[length];

            // This uses the same reversal around ToInt32 as the alarm parameter, but adds no
            // shift, so the bytes pass through in the channel's order.
            Array.Copy(config, offset, configEdit, 0, length);
            Array.Reverse(configEdit);
            deviceConvert = (configEdit.ToInt32() ).ToByteArray(length);
            Array.Reverse(deviceConvert);

            // Order matters: decode raw, calibrate, then clamp the calibrated value.
            double reading = channel.TranslateBytesToReading(deviceConvert, 0);
            reading = channel.Calibrate(reading);
            reading = channel.Clamp(reading);
            return reading;
        }

        /// <summary>
        /// Translates an TriggerSettings reading into device bytes.
        /// </summary>
        /// <param name="offset">The offset to start.</param>
        /// <param name="reading">The reading.</param>
        /// <param name="channel">The channel, which contains the length to copy.</param>
        protected override void TranslateSettingToBytes(int offset, double reading, Channel channel)
        {
            int length = channel.Length;
            byte[] deviceConvert = new byte[length];
            // The config width follows the channel length, with no fixed two-byte form and no
            // shift.
            byte[] config = new byte[length];

            // Clamp in calibrated units before decalibrating, mirroring the read path.
            reading = channel.Clamp(reading);
            reading = channel.Decalibrate(reading);
            deviceConvert = channel.TranslateReadingToBytes(deviceConvert, reading, 0);
            deviceConvert.CopyTo(config, 0);

            CopyToConfig(config, offset, length);
        }
    }
}
