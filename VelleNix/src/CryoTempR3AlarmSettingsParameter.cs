/*
 * Reads and writes alarm thresholds and delays in a configuration block for a logger whose
 * reference channel has a different byte length from its regular channels. Thresholds are sized
 * and converted by ReferenceChannel in both directions, so a value that is written and then read
 * back goes through the same translation, calibration and clamp rules. Delays are unsigned tick
 * counts of 2 or 4 bytes, depending on HasCumulativeDelay.
 */
using System;
using MTCommon.Extensions;
using VelleNix.Configuration;

namespace VelleNix
{
    /// <summary>
    /// Takes into account the different lengths of reference and regular channels
    /// </summary>
    internal partial class CryoTempR3AlarmSettingsParameter : AlarmSettingsParameter
    {
        internal CryoTempR3AlarmSettingsParameter(int location, int length, bool hasAlarmWarning, bool hasAlarmDelay, int ticksPerDay, Channels.Channel referenceChannel)
            : base(location, length, Endianness.LittleEndian, hasAlarmWarning, hasAlarmDelay, false, ticksPerDay, referenceChannel, false)
        {
        }

        /// <summary>
        /// Reads one threshold of ReferenceChannel.Length bytes starting at index. The raw bytes
        /// pass through an int and back before the channel turns them into a reading, which is then
        /// calibrated and clamped.
        /// </summary>
        protected override double TranslateSettingToParameter(int index, byte[] settings)
        {
            int byteLength = ReferenceChannel.Length;
            byte[] data = new byte[byteLength];
            Array.Copy(settings, index, data, 0, byteLength);

            byte[] ret = data.ToInt32().ToByteArray(byteLength);

            double reading = ReferenceChannel.TranslateBytesToReading(ret, 0);
            reading = ReferenceChannel.Calibrate(reading);
            reading = ReferenceChannel.Clamp(reading);
            return reading;
        }

        /// <summary>
        /// Reverses the read path: clamp the user value, remove calibration, encode it into
        /// ReferenceChannel.Length bytes and copy them into the configuration at index.
        /// </summary>
        protected override void TranslateSettingToBytes(int index, double value)
        {
            int byteLength = ReferenceChannel.Length;
            byte[] settingData = new byte[byteLength];

            value = ReferenceChannel.Clamp(value);
            value = ReferenceChannel.Decalibrate(value);
            settingData = ReferenceChannel.TranslateReadingToBytes(settingData, value, 0);
            CopyToConfig(settingData, index, byteLength);
        }

        /// <summary>
        /// The delay is an unsigned tick count, 4 bytes for a cumulative delay and 2 bytes otherwise. Seconds = ticks × 86400 / TicksPerDay; with a
        /// TicksPerDay of 172800, 10 ticks read as 5 seconds.
        /// </summary>
        protected override double TranslateDelayToParameter(int index, byte[] settings)
        {
            int byteLength = HasCumulativeDelay ? 4 : 2;
            byte[] data = new byte[byteLength];
            Array.Copy(settings, index, data, 0, byteLength);

            double ticks = HasCumulativeDelay ? BitConverter.ToUInt32(data, 0) : BitConverter.ToUInt16(data, 0);
            return ticks * (86400d / TicksPerDay);
        }

        protected override void TranslateDelayToBytes(int index, double value)
        {
            int byteLength = HasCumulativeDelay ? 4 : 2;
            byte[] delayData = new byte[byteLength];

            //convert to ticks
            value *= TicksPerDay / 86400d;

            // Ticks are capped at 1073741824 for a cumulative delay and 43200 otherwise, and
            // negative values become 0. With a TicksPerDay of 172800, 30 seconds become 60 ticks,
            // and 2.6 ticks would round to 3.
            int maxDelayTicks = HasCumulativeDelay ? 1073741824 : 43200;
            if (value < 0)
            {
                value = 0;
            }
            else if (value > maxDelayTicks)
            {
                value = maxDelayTicks;
            }
            delayData = ((int)Math.Round(value)).ToByteArray(byteLength);
            CopyToConfig(delayData, index, byteLength);
        }

        internal override Configuration.ConfigurationParameter Clone()
        {
            CryoTempR3AlarmSettingsParameter retVal = new CryoTempR3AlarmSettingsParameter(Location, Length, HasAlarmWarning, HasAlarmDelay, TicksPerDay, ReferenceChannel);
            // Builds the clone from the same constructor arguments, then carries over the current
            // configuration contents so the copy holds the same settings.
            retVal.Update(GetConfigClone());
            return retVal;
        }
    }
}
