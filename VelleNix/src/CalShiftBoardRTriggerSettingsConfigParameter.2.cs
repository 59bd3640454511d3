/*
 * Converts the raw configuration bytes of a trigger setting into a calibrated reading and back,
 * using the channel's own translation, calibration and range. Reading copies the channel's bytes,
 * reverses them, passes them through an int32 round trip at the channel's length and reverses
 * again before translating, calibrating and clamping. Writing clamps, decalibrates and translates
 * the setting, then copies the bytes into the configuration at the given start.
 */
using VelleNix.Configuration;
using MTCommon.Extensions;
using System;
using System.Collections.Generic;

namespace VelleNix
{
    internal partial class CalShiftBoardRTriggerSettingsConfigParameter : BoardRTriggerSettingsConfigParameter
    {
        internal override ConfigurationParameter Clone()
        {
            // The copy keeps the same location, length and channels and takes its own snapshot of
            // the current configuration bytes.
            var clone = new CalShiftBoardRTriggerSettingsConfigParameter(Location, Length, Channels);
            clone.Update(GetConfigClone());
            return clone;
        }

        protected override double TranslateSettingToParameter(int start, Channels.Channel input, byte[] bytes)
        {
            int length = input.Length;

            var swapEndian = new byte[length];
            var bytesReading = new byte[length];

            Array.Copy(bytes, start, bytesReading, 0, length);
            Array.Reverse(bytesReading);
            swapEndian = bytesReading.ToInt32().ToByteArray(length);

            Array.Reverse(swapEndian);
            var reading = input.TranslateBytesToReading(swapEndian, 0);

            // Calibration comes before clamping, so the range limits apply to the calibrated
            // value.
            reading = input.Calibrate(reading);
            reading = input.Clamp(reading);

            return reading;
        }

        protected override void TranslateSettingToBytes(int start, double setting, Channels.Channel channel)
        {
            int length = channel.Length;

            var bytesToCommit = new byte[length];
            var bytesSwapped = new byte[length];

            // Clamping comes before decalibrating, so the limits apply to the value the caller
            // gave.
            setting = channel.Clamp(setting);
            setting = channel.Decalibrate(setting);

            bytesToCommit = channel.TranslateReadingToBytes(bytesToCommit, setting, 0);

            bytesToCommit.CopyTo(bytesSwapped, 0);

            CopyToConfig(bytesSwapped, start, length);
        }
    }
}
