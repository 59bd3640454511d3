/*
 * Converts an alarm setting between configuration bytes and a calibrated reading of a reference
 * channel, with a fixed integer shift between the stored value and the channel's raw value.
 * Reading copies the bytes, adds the shift, then has the channel translate, calibrate and clamp.
 * Writing runs the inverse: clamp, decalibrate, translate to bytes, then subtract the shift before
 * storing.
 */
using VelleNix.Channels;
using VelleNix.Configuration;
using MTCommon.Extensions;
using System;
using MTCommon;

namespace VelleNix
{
    internal class CalShiftAlarmSettingsParameter : AlarmSettingsParameter
    {
        /// <summary>
        /// Same as the full constructor, with cumulative delay turned off.
        /// </summary>
        internal CalShiftAlarmSettingsParameter(int location, int length, Endianness endian, bool isWarningDevice, bool isDelayDevice, int ticksPerDay, int referenceShift, Channel referenceChannel)
            : this(location, length, endian, isWarningDevice, isDelayDevice, false, ticksPerDay, referenceShift, referenceChannel)
        {
        }

        /// <summary>
        /// Added to the stored integer when reading and subtracted when writing, so a round trip
        /// gives back the stored value: with shift 10, stored 40 reads as raw 50, and raw 50 writes
        /// back as 40.
        /// </summary>
        private int referenceShift;
        internal CalShiftAlarmSettingsParameter(int location, int length, Endianness endian, bool isWarningDevice, bool isDelayDevice, bool isCumulativeDelayDevice, int ticksPerDay, int referenceShift, Channel referenceChannel) : base(location, length, endian, isWarningDevice, isDelayDevice, isCumulativeDelayDevice, ticksPerDay, referenceChannel, false)
        {
            this.referenceShift = referenceShift;
        }

        protected override double TranslateSettingToParameter(int offset, byte[] config)
        {
            int length = this.ReferenceChannel.Length;
            byte[] deviceConvert = new byte[length];
            byte[] configEdit = new byte[length];

            // The bytes are reversed around the integer conversion, so the shift is added to the
            // integer and the channel receives bytes in its own order.
            // A one-byte channel is stored in the low (second) of the two config bytes.
            Array.Copy(config, offset + (length == 1 ? 1 : 0), configEdit, 0, length);
            Array.Reverse(configEdit);
            deviceConvert = ((configEdit.ToInt32() + referenceShift)).ToByteArray(length);
            Array.Reverse(deviceConvert);

            // Clamping comes last, so the returned reading always lies within the channel's range.
            double reading = this.ReferenceChannel.TranslateBytesToReading(deviceConvert, 0);
            reading = this.ReferenceChannel.Calibrate(reading);
            reading = this.ReferenceChannel.Clamp(reading);
            return reading;
        }

        protected override void TranslateSettingToBytes(int offset, double reading)
        {
            int length = this.ReferenceChannel.Length;
            byte[] deviceConvert = new byte[length];
            byte[] config = new byte[2];

            // Clamping before decalibration keeps the raw value within what the channel accepts.
            reading = this.ReferenceChannel.Clamp(reading);
            reading = this.ReferenceChannel.Decalibrate(reading);
            deviceConvert = this.ReferenceChannel.TranslateReadingToBytes(deviceConvert, reading, 0);
            int byteCount = 0;
            // One- and two-byte channels always write two config bytes, high byte first. Any other
            // length is shifted and written in the channel's own byte order.
            if(length == 1)
            {
                // Example: raw byte 50 with shift 10 stores {0, 40}, matching the read path's use
                // of the second byte.
                byteCount = deviceConvert[0] - referenceShift;
                config[0] = 0;
                config[1] = (byte)byteCount;
                CopyToConfig(config, offset, 2);
            }else if(length == 2)
            {
                // Example: raw {0x01, 0x2C} (300) with shift 10 gives 290, stored as {0x01, 0x22}.
                byteCount = (deviceConvert[0] <<8)+ deviceConvert[1]- referenceShift;
                config[0] = (byte)(byteCount >> 8);
                config[1] = (byte)byteCount;
                CopyToConfig(config, offset, 2);
            }
            else
            {
                Array.Reverse(deviceConvert);
                deviceConvert = ((deviceConvert.ToInt32() - referenceShift)).ToByteArray(length);
                Array.Reverse(deviceConvert);
                CopyToConfig(deviceConvert, offset, length);
            }
        }

        internal override ConfigurationParameter Clone()
        {
            // The clone reuses the same ReferenceChannel and then takes its configuration from
            // GetConfigClone.
            CalShiftAlarmSettingsParameter clone = new CalShiftAlarmSettingsParameter(this.Location, this.Length, this.Endian, this.HasAlarmWarning,
                this.HasAlarmDelay, this.HasCumulativeDelay, this.TicksPerDay, this.referenceShift, this.ReferenceChannel);
            clone.Update(this.GetConfigClone());
            return clone;
        }
    }
}
