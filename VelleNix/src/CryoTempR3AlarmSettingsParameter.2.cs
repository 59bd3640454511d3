using System;
using VelleNix.Channels;
using VelleNix.Configuration;

using MTCommon.Extensions;

namespace VelleNix
{
    /// <summary>
    /// CryoTemp R3 specific implementation of the <see cref="AlarmSettingsParameter"/> that handles PT100 and thermocouple alarm limits.
    /// </summary>
    internal partial class CryoTempR3AlarmSettingsParameter : AlarmSettingsParameter
    {
        /// <summary>
        /// Handles the translating of a value at a given location.
        /// </summary>
        /// <param name="location">The location to translate at.</param>
        /// <param name="configBytes">The bytes to translate.</param>
        /// <returns>The setting that was translated.</returns>
        protected override double TranslateSettingToParameter(int location, byte[] configBytes)
        {
            // The reference channel sets how many bytes one limit takes, so the alarm layout
            // follows the channel type.
            int refLength = ReferenceChannel.Length;

            byte[] bytes = new byte[refLength];

            Array.Copy(configBytes, location, bytes, 0, refLength);

            // The bytes are turned into an integer and back to the same length before the channel
            // decodes them.
            byte[] newBytes = bytes.ToInt32().ToByteArray(refLength);

            double reading = ReferenceChannel.TranslateBytesToReading(newBytes, 0);

            // Calibration is applied before clamping, so the returned limit always lies in the
            // channel's range after correction.
            reading = ReferenceChannel.Calibrate(reading);
            reading = ReferenceChannel.Clamp(reading);

            return reading;
        }

        /// <summary>
        /// Handles the translating and setting of a value at a specific location.
        /// </summary>
        /// <param name="location">The location to translate at.</param>
        /// <param name="setting">The setting to translate and assign at that location.</param>
        protected override void TranslateSettingToBytes(int location, double setting)
        {
            int refLength = ReferenceChannel.Length;
            byte[] bytes = new byte[refLength];
            
            // The order reverses the read path: clamp the user value, remove calibration, then
            // encode, so a stored limit reads back within range.
            setting = ReferenceChannel.Clamp(setting);
            setting = ReferenceChannel.Decalibrate(setting);

            bytes = ReferenceChannel.TranslateReadingToBytes(bytes, setting, 0);

            CopyToConfig(bytes, location, refLength);
        }

        /// <summary>
        /// Handles the translating of a delay value at a specific location.
        /// </summary>
        /// <param name="location">The location to translate at.</param>
        /// <param name="bytes">The bytes to translate.</param>
        /// <returns>The delay that was translated.</returns>
        protected override double TranslateDelayToParameter(int location, byte[] bytes)
        {
            // Delays are read as two bytes even when the write path uses four for cumulative
            // delays.
            int delayLength = 2;
            byte[] bytesToTranslate = new byte[delayLength];

            Array.Copy(bytes, location, bytesToTranslate, 0, delayLength);

            // Ticks are turned into seconds; with 86400 ticks per day one tick is one second, with
            // 43200 ticks per day a raw 10 gives 20 seconds.
            return (uint)BitConverter.ToUInt16(bytesToTranslate, 0) * (86400.0 / TicksPerDay);
        }

        /// <summary>
        /// Handles the translating and setting of a delay at a specific location.
        /// </summary>
        /// <param name="location">The location to translate at.</param>
        /// <param name="delay">The setting to translate and assign at that location.</param>
        protected override void TranslateDelayToBytes(int location, double delay)
        {
            // Cumulative delays take four bytes, plain delays two.
            int delayLength = HasCumulativeDelay ? 4 : 2;
            byte[] bytes = new byte[delayLength];

            // Seconds are turned into device ticks before range checks, so the limits below are in
            // ticks, not seconds.
            delay *= (TicksPerDay / 86400.0);

            // Plain delays stop at 43200 ticks; cumulative ones stop at 1073741824 ticks, which
            // fits in a signed int.
            int maxDelay = HasCumulativeDelay ? 1073741824 : 43200;

            // Negative delays become zero and large ones the maximum, so a bad entry never throws.
            if (delay < 0)
            {
                delay = 0;
            }
            else if (delay > maxDelay)
            {
                delay = maxDelay;
            }

            // Rounding to the nearest tick; for example 2.6 ticks is stored as 3.
            bytes = ((int)Math.Round(delay)).ToByteArray(delayLength);

            CopyToConfig(bytes, location, delayLength);
        }

        /// <summary>
        /// Returns a cloned version of the <see cref="CryoTempR3AlarmSettingsParameter"/>.
        /// </summary>
        /// <returns>Cloned <see cref="CryoTempR3AlarmSettingsParameter"/>.</returns>
        internal override ConfigurationParameter Clone()
        {
            return new CryoTempR3AlarmSettingsParameter(Location, Length, HasAlarmWarning, HasAlarmDelay, TicksPerDay, ReferenceChannel).Update(GetConfigClone());
        }
    }
}
