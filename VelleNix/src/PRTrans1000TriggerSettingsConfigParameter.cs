/*
 * Encodes the PRTrans-1000 trigger setpoints as single bytes and decodes them back. A byte of 128
 * means zero, and each step is 2.5 × ReferenceRange / 256, with channel calibration, clamping and
 * rounding applied around the scaling. RoundSetting combines both directions so that callers get
 * the value the device will actually hold.
 */
using VelleNix.Channels;
using MTCommon.Extensions;
using System;

namespace VelleNix
{
    internal partial class PRTrans1000TriggerSettingsConfigParameter : TriggerSettingsConfigParameter
    {
        internal PRTrans1000TriggerSettingsConfigParameter(int location, int length, Channel[] channels)
            : base(location, length, true, true, true, true, channels)
        {
        }

        #region Overrides

        internal override Configuration.ConfigurationParameter Clone()
        {
            // Copies the location, length, channels and settings, then loads a copy of the config
            // bytes so that the clone can be changed on its own.
            PRTrans1000TriggerSettingsConfigParameter parameter = new PRTrans1000TriggerSettingsConfigParameter(Location, Length, Channels)
            {
                Settings = Settings.Clone(),
            };
            parameter.Update(GetConfigClone());
            return parameter;
        }

        internal double RoundSetting(double setting, Channel channel)
        {
            return TranslateByteToSetting(TranslateSettingToByte(setting, channel), channel);
        }

        protected override double TranslateSettingToParameter(int index, Channel channel, byte[] bytes)
        {
            return TranslateByteToSetting(bytes[index], channel);
        }

        private double TranslateByteToSetting(byte b, Channel channel)
        {
            double result;
            // Maps a byte to a symmetric range around 128; for example, with ReferenceRange 1,
            // byte 179 gives 2.5 × 51 / 256 ≈ 0.498, byte 0 gives -1.25 and byte 255 gives about
            // 1.24, before calibration.
            result = 2.5 * channel.ReferenceRange * ((b - 128) / 256.0);
            result = channel.Calibrate(result);
            result = channel.Clamp(result);
            result = channel.Round(result);

            return result.ForceRounding();
        }

        protected override void TranslateSettingToBytes(int index, double setting, Channel channel)
        {
            // Reads the array, changes one byte and assigns it back, so that the update goes
            // through the ConfigBytes setter.
            var bytes = this.ConfigBytes;
            bytes[index] = TranslateSettingToByte(setting, channel);
            this.ConfigBytes = bytes;
        }

        private byte TranslateSettingToByte(double setting, Channel channel)
        {
            // Reverses calibration and clamps to the channel before scaling, mirroring
            // TranslateByteToSetting in the opposite order.
            setting = channel.Decalibrate(setting);
            setting = channel.Clamp(setting);

            if (Math.Abs(setting / channel.ReferenceRange) >= 1000)
                throw new ArgumentOutOfRangeException("Unable to convert setting to byte; value is out of range specified by device.");

            // For example, with ReferenceRange 1: 0.5 / 2.5 × 256 + 128 = 179.2, which rounds to
            // 179; results outside 0–255 are clamped to the nearest end.
            int value = (int)Math.Round(((setting / (2.5 * channel.ReferenceRange)) * 256.0) + 128);

            if (value < 0)
                value = 0;
            else if (value > 255)
                value = 255;

            return (byte)value;
        }

        #endregion
    }
}
