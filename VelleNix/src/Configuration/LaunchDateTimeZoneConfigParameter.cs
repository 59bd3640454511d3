/*
 * Holds a launch date and a time zone as one configuration parameter and keeps them in step with
 * the raw ConfigBytes sent with the WriteLaunchDateTimezone command. Setting TimeZone or
 * LaunchDate re-encodes at once through TranslateToBytes. TranslateToParameter resets both fields
 * to their undefined defaults before decoding bytes back into them. The UseLaunchDateEpoch2000
 * flag, fixed at construction, picks the layout: either a two-byte time-zone word with no date, or
 * four date bytes plus one time-zone byte. The date is kept in UTC and is turned into local time
 * only by the LaunchDate getter.
 */
using System;
using VelleNix.Properties;
using MTCommon.Extensions;
using static MTCommon.Extensions.ByteArrayExtensions;
using static MTCommon.Extensions.BinaryExtensions;

namespace VelleNix.Configuration
{
    public class LaunchDateTimeZoneConfigParameter : ConfigurationParameter
    {
        /// <summary>
        /// Undefined zone with Index -1; TranslateToParameter rebuilds this same value before each
        /// decode.
        /// </summary>
        private TimeZoneInfo timezone = new TimeZoneInfo
        {
            eTimeZone = TimeZones.None,
            Bias = 0,
            Name = Resources.UndefinedTimeZone,
            LocalAbbreviation = Resources.None,
            UTCAbbreviation = Resources.None,
            IsDaylightSavingsTime = false,
            Index = -1
        };

        /// <summary>
        /// Launch date as kept by the setter and the calendar decoder, both of which store UTC; it
        /// starts at MinValueUTC.
        /// </summary>
        private DateTime learmDate;

        /// <summary>
        /// True selects the two-byte time-zone-only layout in both encoding and decoding.
        /// </summary>
        private bool UseLaunchDateEpoch2000;

        /// <summary>
        /// Byte order of the four date bytes in the five-byte layout; when BigEndian, buffers from
        /// BitConverter are reversed before they are written or read.
        /// </summary>
        protected Endianness Endian;

        internal LaunchDateTimeZoneConfigParameter(int Location, int Length, Endianness Endian, bool UseLaunchDateEpoch2000)
            : base(Properties.Resources.LaunchDateTimeZoneConfigDescription, Location, Length)
        {
            this.Endian = Endian;
            learmDate = DateTimeExtensions.MinValueUTC;
            this.UseLaunchDateEpoch2000 = UseLaunchDateEpoch2000;
            this.AssociatedCommand = COMCommand.WriteLaunchDateTimezone;
            _UpdateOn = Configuration.UpdateOn.Start;
        }

        internal TimeZoneInfo TimeZone
        {
            get { return timezone; }
            set
            {
                timezone = value;
                // Re-encodes immediately, so ConfigBytes follows every assignment.
                TranslateToBytes();
            }
        }

        internal DateTime LaunchDate
        {
            get { return learmDate.ToLocalTime(); }
            set
            {
                // Stored as UTC; the getter converts it back to local time.
                learmDate = value.ToUniversalTime();
                TranslateToBytes();
            }
        }

        internal override ConfigurationParameter Clone()
        {
            // When the date is outside MTEPOCH..2032, the copy takes the fields and bytes as they
            // are instead of decoding the bytes.
            if (learmDate.ToUniversalTime() < Extensions.MTEPOCH ||
                learmDate.ToUniversalTime() > new DateTime(2032, 1, 1))
            {
                return new LaunchDateTimeZoneConfigParameter(Location, Length, Endian, UseLaunchDateEpoch2000)
                {
                    ConfigBytes = GetConfigClone(),
                    timezone = timezone,
                    learmDate = learmDate
                };
            }

            // Inside the range, the copy is rebuilt by passing a copy of this instance's bytes to
            // Update, rather than by copying the fields.
            var clone = new LaunchDateTimeZoneConfigParameter(Location, Length, Endian, UseLaunchDateEpoch2000);
            clone.Update(GetConfigClone());

            return clone;
        }

        public override string ToString()
        {
            // Prints the stored UTC date, not the local value that LaunchDate returns.
            var stringified = $"{Description}: {learmDate}, {timezone.Name}, {timezone.UTCAbbreviation}";
            return stringified;
        }

        #region Protected Methods

        protected override void TranslateToParameter(byte[] bytes)
        {
            timezone = new TimeZoneInfo
            {
                eTimeZone = TimeZones.None,
                Bias = 0,
                Name = Resources.UndefinedTimeZone,
                LocalAbbreviation = Resources.None,
                UTCAbbreviation = Resources.None,
                IsDaylightSavingsTime = false,
                Index = -1
            };

            // Reset here so that a branch which leaves early, such as a checksum mismatch or a
            // zone word with bit 15 set, ends in the undefined state.
            learmDate = DateTimeExtensions.MinValueUTC;

            if (UseLaunchDateEpoch2000)
            {
                TranslateTimeZoneIdentifierSystemTimeToReading(bytes);
            }
            else
            {
                TranslateLaunchDateTimeZoneToReading(bytes);
            }
        }
        #endregion

        #region Private Methods
        private void TranslateTimeZoneIdentifierSystemTimeToReading(byte[] b)
        {
            // Word layout: bit 15 set means no zone; otherwise bits 14..4 hold a signed bias in
            // minutes, bit 3 is the daylight flag and bits 2..0 are the index.
            var twoByteValue = b.ToInt32();

            if ((twoByteValue & (1 << 15)) == 0)
            {
                if (((twoByteValue & (1 << 14)) != 0))
                {
                    // Sign-extends the 15-bit field so the shift below stays negative; for
                    // example, 0x6D40 becomes -4800, which gives -300 minutes after the shift and
                    // a bias of -18000 seconds.
                    twoByteValue = twoByteValue | unchecked((int)0xFFFF8000);
                }
                int bias = 60 * ((twoByteValue & (~0xF)) >> 4);
                bool dst = ((twoByteValue & (1 << 3)) != 0);
                int index = twoByteValue & 0X7;

                timezone = MTTimeZone.ReadTimeZoneByBias(bias, dst, index);
            }
        }

        private void TranslateLaunchDateTimeZoneToReading(byte[] b)
        {
            var tempBytes = new byte[4];

            // Bit 7 of the first byte marks the epoch-seconds form with a zone byte; when it is
            // clear, the bytes are a packed calendar date and the fifth byte is a checksum.
            if (b[0].BitTest(7))
            {
                // Clears the marker bit before the 32-bit value is rebuilt in the configured byte
                // order.
                tempBytes[0] = (byte)(b[0] & (~(1 << 7)));
                tempBytes[1] = b[1];
                tempBytes[2] = b[2];
                tempBytes[3] = b[3];

                if (Endian == Endianness.BigEndian) { Array.Reverse(tempBytes); }

                var time = BitConverter.ToUInt32(tempBytes, 0);

                learmDate = time.ToMTTime();

                TranslateTimeZoneIdentifierToReading(b[4]);
            }
            else
            {
                // The checksum is the low byte of the sum of the first four bytes; for example,
                // 0x30+0x85+0x2C+0x1E gives 0xFF. On a mismatch the date falls back to MTEPOCH and
                // the zone stays undefined.
                int checksum = 0;
                for (int i = 0; i < 4; i++)
                {
                    checksum += b[i] & 0XFF;
                }
                checksum &= 0XFF;

                if (checksum != b[4]) { learmDate = Extensions.MTEPOCH; return; }

                tempBytes[0] = b[0];
                tempBytes[1] = b[1];
                tempBytes[2] = b[2];
                tempBytes[3] = b[3];

                TranslateCalendarDateTimeToReading(tempBytes);
            }
        }

        private void TranslateTimeZoneIdentifierToReading(byte b)
        {
            int encodedValue = b;

            // Sign-extends the byte, whose bits 7..2 are a bias in half hours, bit 1 the daylight
            // flag and bit 0 the index; for example, 0xD8 becomes -40, which gives -10 after the
            // shift, so the bias is -18000 seconds.
            if (b.BitTest(7))
            {
                encodedValue |= (~0xFF);
            }

            // Values outside ±30 half hours, such as 0x80, which decodes to -32, mean no zone.
            if ((((encodedValue & (~0x03)) >> 2) < -30) || (((encodedValue & (~0x03)) >> 2) > 30))
            {
                // This is free running
                timezone.eTimeZone = TimeZones.None;
            }
            else
            {
                const int SECONDS_IN_HALF_HOUR = 1800;
                int bias = SECONDS_IN_HALF_HOUR * ((encodedValue & (~0x3)) >> 2);
                bool dst = ((encodedValue & 0X02) != 0);
                int index = encodedValue & 0X1;
                timezone = MTTimeZone.ReadTimeZoneByBias(bias, dst, index);

                // Falls back to index 0 when the lookup with index 1 finds no zone.
                if (timezone.eTimeZone == TimeZones.None && index > 0)
                {
                    timezone = MTTimeZone.ReadTimeZoneByBias(bias, dst, 0);
                }
            }
        }

        private void TranslateCalendarDateTimeToReading(byte[] b)
        {
            // The 32 bits hold a 6-bit year counted from 2000, a zero-based 4-bit month, a
            // zero-based 5-bit day, 5-bit hours, 6-bit minutes and 6-bit seconds, and each field
            // is clamped to its maximum.
            int year = (b[0] >> 2);

            if (year > 31)
            {
                year = 31;
            }

            // For example, the bytes 30 85 2C 1E give year 12, month index 2, day index 2 and a
            // time of 18:48:30.
            int month = (b[0] & 0X3) << 2;
            month |= (b[1] & ~0x3F) >> 6;

            if (month > 11)
            {
                month = 11;
            }

            int day = (b[1] & 0X3F) >> 1;

            if (day > 30)
            {
                day = 30;
            }

            int hours = (b[1] & 0X1) << 4;
            hours |= (b[2] & ~0X0F) >> 4;

            if (hours > 23)
            {
                hours = 23;
            }

            // ~(~0x0F) is 0x0F, so the low nibble of byte 2 becomes the top four bits of the
            // minutes.
            int minutes = ((b[2] & ~(~0X0F)) << 2);
            minutes |= ((b[3] & ~0X3F) >> 6);

            if (minutes > 59)
            {
                minutes = 59;
            }

            int seconds = b[3] & ~0XC0;

            if (seconds > 59)
            {
                seconds = 59;
            }

            // The fields are read as local time, then converted to UTC and raised to MTEPOCH if
            // they fall earlier.
            DateTime tempDate = new DateTime(2000 + year, month + 1, day + 1, hours, minutes, seconds, DateTimeKind.Local);
            DateTime launchDate = tempDate.ToUniversalTime();
            if (launchDate < Extensions.MTEPOCH) { launchDate = Extensions.MTEPOCH; }

            learmDate = launchDate;
        }

        protected override void TranslateToBytes()
        {
            if (UseLaunchDateEpoch2000)
            {
                TranslateTimeZoneIdentifierSystemTimeToBytes();
            }
            else
            {
                TranslateLaunchDateTimeZoneToBytes();
            }
        }

        private void TranslateTimeZoneIdentifierSystemTimeToBytes()
        {
            int val;
            TimeZones tz = timezone.eTimeZone;

            if (tz == TimeZones.None)
            {
                // No zone is encoded as bit 15 alone.
                val = (1 << 15);
            }
            else
            {
                int bias = timezone.Bias;

                // A bias that is not a whole number of minutes, or lies beyond ±1920 minutes,
                // returns without touching ConfigBytes, so the previous bytes stay.
                if (bias % 60 != 0) { return; }

                val = bias / 60;

                if (val > 1920 || val < -1920) { return; }

                val <<= 4;

                if (timezone.IsDaylightSavingsTime)
                {
                    val |= (1 << 3);
                }

                if (timezone.Index > 0 && timezone.Index < 8)
                {
                    val |= timezone.Index;
                }

                // Drops the sign bits above bit 14; for example, a bias of 3600 gives 60 minutes,
                // which becomes 0x3C0, or 0x3C8 with daylight set.
                val &= 0x7FFF;
            }

            // The buffer is sized to Length, which must be at least 2 here; the remaining bytes
            // stay zero.
            byte[] bytes = new byte[Length];
            val.ToByteArray(2).CopyTo(bytes, 0);

            ConfigBytes = bytes;
        }

        private void TranslateLaunchDateTimeZoneToBytes()
        {
            byte[] epoch2Bytes = BitConverter.GetBytes(learmDate.ToMTInt());

            if (Endian == Endianness.BigEndian) { Array.Reverse(epoch2Bytes); }

            // An unencodable zone returns before ConfigBytes changes, so the date is not written
            // either.
            if (!TranslateTimeZoneIdentifierToByte(out byte timezoneByte)) { return; }

            byte[] bytes = new byte[this.Length];
            // Bit 7 of byte 0 is the marker the decoder checks to choose the epoch-seconds form;
            // Length must be at least 5 for the zone byte.
            bytes[0] = (byte)(epoch2Bytes[0] | (1 << 7));
            bytes[1] = epoch2Bytes[1];
            bytes[2] = epoch2Bytes[2];
            bytes[3] = epoch2Bytes[3];
            bytes[4] = timezoneByte;
            ConfigBytes = bytes;
        }

        private bool TranslateTimeZoneIdentifierToByte(out byte b)
        {
            b = 0;
            int val;
            TimeZones tz = timezone.eTimeZone;

            if (tz == TimeZones.None)
            {
                // 0x80 decodes as -32 half hours, which is outside ±30, so the decoder reads it
                // back as no zone.
                val = (1 << 7);
            }
            else if (tz == TimeZones.None)
            {
                val = 0x84;
            }
            else if (tz == TimeZones.None)
            {
                val = 0x7C;
            }
            else
            {
                int bias = timezone.Bias;

                // The bias must be a whole number of half hours within ±30; for example, -18000
                // gives -10, and (-10 & 0x3F) << 2 is 0xD8.
                if (bias % 1800 != 0) { return false; }

                val = bias / 1800;

                if (val > 30 || val < -30) { return false; }

                val = (val & 0x3F) << 2;

                if (timezone.IsDaylightSavingsTime)
                {
                    val |= 0X02;
                }

                // Only index 1 is encoded, because the byte has a single index bit.
                if (timezone.Index == 1)
                {
                    val |= 0X01;
                }
            }
            b = (byte)val;
            return true;
        }
        #endregion
    }
}
