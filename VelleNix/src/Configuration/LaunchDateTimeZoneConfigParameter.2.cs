/*
 * Encodes and decodes one configuration field that holds a launch time and a time zone, in one of
 * two byte layouts chosen at construction by isUseSystemTime. In the system-time layout only a
 * time zone identifier is stored. In the other layout, four bytes hold either a seconds count or a
 * packed calendar time, and a fifth byte holds a time zone identifier or a checksum. Setting
 * TimeZone or LaunchDate re-encodes the fields into ConfigBytes. TranslateToParameter first resets
 * both fields to the undefined defaults and then decodes the bytes, so anything that fails to
 * decode stays undefined.
 */
using System;
using MTCommon;

namespace VelleNix.Configuration
{
    using VelleNix;
    using MTCommon.Extensions;
    /// <summary>
    /// Class that represents the start date time and time zone configuration parameter.
    /// </summary>
    public class LaunchDateTimeZoneConfigParameter : ConfigurationParameter
    {
        #region Members
        /// <summary>
        /// The undefined zone has eTimeZone None and Index -1. TranslateToParameter rebuilds the
        /// same values before each decode.
        /// </summary>
        private TimeZoneInfo _timeZone = new TimeZoneInfo
        {
            Name = VelleNix.Properties.Resources.UndefinedTimeZone,
            Bias = 0,
            Index = -1,
            eTimeZone = TimeZones.None,
            LocalAbbreviation = VelleNix.Properties.Resources.None,
            UTCAbbreviation = VelleNix.Properties.Resources.None,
            IsDaylightSavingsTime = false
        };
        /// <summary>
        /// Kept in UTC. LaunchDate converts to and from local time at the property boundary.
        /// </summary>
        private DateTime _launchDate = DateTimeExtensions.MinValueUTC;
        /// <summary>
        /// Selects the layout for both decoding and encoding, and is fixed for the object's
        /// lifetime.
        /// </summary>
        private bool _isUseSystemTime = false;

        /// <summary>
        /// Byte order of the stored seconds value. When it is BigEndian, the bytes are reversed
        /// around BitConverter, which uses the machine's order.
        /// </summary>
        protected Endianness Endian;
        #endregion

        #region Constructor
        internal LaunchDateTimeZoneConfigParameter(int location, int length, Endianness endianness, bool isUseSystemTime)
            : base(Properties.Resources.LaunchDateTimeZoneConfigParameter, location, length)
        {
            Endian = endianness;
            _launchDate = DateTimeExtensions.MinValueUTC;
            _isUseSystemTime = isUseSystemTime;
            AssociatedCommand = COMCommand.WriteLaunchDateTimezone;
            _UpdateOn = VelleNix.Configuration.UpdateOn.Start;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Each set re-encodes immediately, so assigning a zone the encoder cannot represent leaves
        /// ConfigBytes as they were.
        /// </summary>
        internal TimeZoneInfo TimeZone
        {
            get { return _timeZone; }
            set
            {
                _timeZone = value;
                TranslateToBytes();
            }
        }

        internal DateTime LaunchDate
        {
            get { return _launchDate.ToLocalTime(); }
            set
            {
                // Stored in UTC and re-encoded. The getter hands the value back in local time.
                _launchDate = value.ToUniversalTime();
                TranslateToBytes();
            }
        }
        #endregion

        #region Override Methods

        /// <summary>
        /// Creates a copy of the start date and time zone configuration parameter.
        /// </summary>
        internal override ConfigurationParameter Clone()
        {
            // When the stored date is before MTEPOCH or after 2032-01-01, the copy takes the
            // fields and bytes as they are instead of decoding the bytes.
            if (_launchDate.ToUniversalTime() < Extensions.MTEPOCH ||
                _launchDate.ToUniversalTime() > new DateTime(2032, 1, 1))
            {
                return new LaunchDateTimeZoneConfigParameter(Location, Length, Endian, _isUseSystemTime)
                {
                    ConfigBytes = GetConfigClone(),
                    _timeZone = _timeZone,
                    _launchDate = _launchDate
                };
            }
            // For dates inside the range, the copy is rebuilt from a copy of the bytes through
            // Update instead of copying the fields.
            LaunchDateTimeZoneConfigParameter cpClone = new LaunchDateTimeZoneConfigParameter(Location, Length, Endian, _isUseSystemTime);
            cpClone.Update(GetConfigClone());

            return cpClone;
        }
        
        /// <summary>
        /// Write the ConfigurationParameter's start date configuration parameter information to a string.
        /// </summary>
        public override string ToString()
        {
            // Prints the stored UTC value, not the local time that LaunchDate returns.
            return Description + ": " + _launchDate.ToString() + ", " + _timeZone.Name + ", " + _timeZone.UTCAbbreviation;
        }

        /// <summary>
        /// Translates the byte array from the configuration to the start date and time zone configuration parameter.
        /// </summary>
        protected override void TranslateToParameter(byte[] bytes)
        {
            _timeZone = new TimeZoneInfo
            {
                Name = VelleNix.Properties.Resources.UndefinedTimeZone,
                Bias = 0,
                Index = -1,
                eTimeZone = TimeZones.None,
                LocalAbbreviation = VelleNix.Properties.Resources.None,
                UTCAbbreviation = VelleNix.Properties.Resources.None,
                IsDaylightSavingsTime = false
            };
            _launchDate = DateTimeExtensions.MinValueUTC;

            // Only one decoder runs. If its early checks reject the bytes, the defaults set above
            // are kept.
            if (_isUseSystemTime)
            {
                TranslateTimeZoneIdentifierSystemTimeToReading(bytes);
            }
            else
            {
                TranslateLaunchDateTimeZoneToReading(bytes);
            }
        }

        private void TranslateTimeZoneIdentifierSystemTimeToReading(byte[] b)
        {
            // Bit 15 marks "no time zone". Bit 14 is the sign of the hour field in bits 4 to 14,
            // bit 3 is daylight saving, and bits 0 to 2 are the index.
            int timezoneIdentifier = b.ToInt32();
            if ((timezoneIdentifier & 0x8000) != 0) return;
            if ((timezoneIdentifier & 0x4000) != 0)
            {
                // Sign-extends the 15-bit value. For example, 0x7FB0 becomes -80, the shift gives
                // -5 hours, and biasMinutes is -300.
                timezoneIdentifier |= -0x8000;
            }
            // For 0x0058 the hour field is 5, giving 300. Bit 3 is set, so isDst is true, and the
            // index is 0.
            int biasMinutes = 60 * ((timezoneIdentifier & -0x10) >> 4);
            bool isDst = (timezoneIdentifier & 0x8) != 0;
            int index = (timezoneIdentifier & 0x7);
            _timeZone = MTTimeZone.ReadTimeZoneByBias(biasMinutes, isDst, index);
        }

        private void TranslateLaunchDateTimeZoneToReading(byte[] b)
        {
            // Overload the highest bit to indicate secs vs date time
            byte[] dateTime = new byte[4];
            // Bit 7 of the first stored byte selects the seconds form. It is cleared before any
            // reversal, mirroring the writer, which sets it after reversing.
            if (b[0].BitTest(7))
            {
                dateTime[0] = (byte)(b[0] & ~0x80);
                dateTime[1] = b[1];
                dateTime[2] = b[2];
                dateTime[3] = b[3];
                if (Endian == Endianness.BigEndian)
                {
                    Array.Reverse(dateTime);
                }
                uint secs = BitConverter.ToUInt32(dateTime, 0);
                _launchDate = secs.ToMTTime();
                // Only the seconds form carries a time zone byte. The calendar form leaves the
                // zone undefined.
                TranslateTimeZoneIdentifierToReading(b[4]);
            }
            else
            {
                // check sum
                int sum = 0;
                // add up the first four bytes
                for (int i = 0; i < 4; i++)
                {
                    sum += b[i] & 0xFF;
                }
                // The addition will give you the check sum.
                if (unchecked((byte)sum) != b[4])
                {
                    // The fifth byte must equal the low byte of the sum of the first four. If it
                    // does not, the date falls back to MTEPOCH.
                    _launchDate = Extensions.MTEPOCH;
                }
                else
                {
                    // the first 4 bytes are the date
                    dateTime[0] = b[0];
                    dateTime[1] = b[1];
                    dateTime[2] = b[2];
                    dateTime[3] = b[3];
                    TranslateCalendarDateTimeToReading(dateTime);
                }
            }
        }

        /// <summary>
        /// Bits 2 to 7 hold a signed count of 30*60 bias units, bit 1 is daylight saving, and bit 0
        /// is the index.
        /// </summary>
        private void TranslateTimeZoneIdentifierToReading(byte b)
        {
            int timezoneIdentifier = b;
            if (b.BitTest(7))
            {
                // Sign-extends from bit 7. For example, 0xD8 becomes -40, and bAdj is -10.
                timezoneIdentifier |= -0x100;
            }
            int biasMinutes;
            bool isDst;
            int index;
            int bAdj = ((timezoneIdentifier & -0x4) >> 2);
            switch (bAdj)
            {
                // -32 is what the writer's 0x80 "no zone" byte decodes to. 31 and -31 are also
                // treated as no zone.
                case -32:
                case 31:
                case -31:
                    this._timeZone.eTimeZone = TimeZones.None;
                    break;
                default:
                    {
                        biasMinutes = 30 * 60 * ((timezoneIdentifier & -0x4) >> 2);
                        isDst = (timezoneIdentifier & 0x2) != 0;
                        index = (timezoneIdentifier & 0x1);
                        this._timeZone = MTTimeZone.ReadTimeZoneByBias(biasMinutes, isDst, index);
                        // If the lookup finds nothing for index 1, it is retried with index 0
                        // before giving up.
                        if (this._timeZone.eTimeZone == TimeZones.None && index > 0)
                        {
                            this._timeZone = MTTimeZone.ReadTimeZoneByBias(biasMinutes, isDst, 0);
                        }
                    }
                    break;
            }
        }
        private void TranslateCalendarDateTimeToReading(byte[] b)
        {
            // Bit layout across the four bytes: year 6 bits, month 4, day 5, hour 5, minute 6,
            // second 6. Month and day are stored zero-based.
            int year = b[0] >> 2;
            if (year > 31) year = 31;
            int month = ((b[0] & 0x03) << 2);
            month |= ((b[1] & 0xC0) >> 6);
            if (month > 11) month = 11;
            int day = ((b[1] & 0x3E) >> 1);
            if (day > 30) day = 30;
            int hour = ((b[1] & 0x1) << 4);
            hour |= ((b[2] & 0xF0) >> 4);
            if (hour > 23) hour = 23;
            int minute = ((b[2] & 0x0F) << 2);
            minute |= ((b[3] & 0xC0) >> 6);
            if (minute > 59) minute = 59;
            int second = b[3] & 0x3F;
            if (second > 59) second = 59;
            // For example, bytes 0x60 0x88 0xD7 0x80 give year field 24, month field 2, day field
            // 4, and the time 13:30:00. The constructor adds 2000 to the year and 1 to the month
            // and day.
            DateTime local = new DateTime(2000 + year, 1 + month, 1 + day, hour, minute, second, DateTimeKind.Local);
            DateTime utc = local.ToUniversalTime();
            // Converted from local time to UTC and floored at MTEPOCH.
            _launchDate = (utc < Extensions.MTEPOCH) ? Extensions.MTEPOCH : utc;
        }

        /// <summary>
        /// Translates the start date and time zone configuration parameter to a byte array to write to the configuration.
        /// </summary>
        protected override void TranslateToBytes()
        {
            if (_isUseSystemTime)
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
            // 0x8000 is written when no zone is set, matching the decoder's bit-15 check.
            int timezoneIdentifier = (_timeZone.eTimeZone != TimeZones.None ? 0x0 : 0x8000);
            if (_timeZone.eTimeZone != TimeZones.None)
            {
                int biasMinutes = _timeZone.Bias;
                // Only whole-hour biases fit. For any other bias, or an hour count beyond ±1920,
                // the method returns without touching ConfigBytes.
                if (biasMinutes % 60 != 0) return;
                timezoneIdentifier = biasMinutes / 60;
                if (timezoneIdentifier > 1920 || timezoneIdentifier < -1920) return;
                // For example, -5 hours shifts to -80. The mask below turns that into 0x7FB0,
                // which decodes back to -300.
                timezoneIdentifier <<= 4;
                if (_timeZone.IsDaylightSavingsTime) timezoneIdentifier |= 0x0008;
                // Only indexes 1 to 7 fit the three index bits. Other values are left as 0.
                if (_timeZone.Index > 0 && _timeZone.Index < 8)
                {
                    timezoneIdentifier |= _timeZone.Index;
                }
                timezoneIdentifier &= 0x7FFF;
            }
 
            // The buffer is sized to Length. The identifier fills its first two bytes and the rest
            // stay zero.
            byte[] bytes = new byte[Length];
            timezoneIdentifier.ToByteArray(2).CopyTo(bytes, 0);

            ConfigBytes = bytes;
        }

        private void TranslateLaunchDateTimeZoneToBytes()
        {
            // Only the first four bytes of the encoded value are written.
            byte[] bytes = System.BitConverter.GetBytes(_launchDate.ToMTInt());
            if (Endian == Endianness.BigEndian)
            {
                Array.Reverse(bytes);
            }
            byte timezoneIdentifier = 0x0;
            // If the zone cannot be encoded, nothing is written, so earlier ConfigBytes remain.
            if (!TranslateTimeZoneIdentifierToByte(out timezoneIdentifier))
            {
                return;
            }
            byte[] byteToWrite = new byte[Length];
            // The high bit marks the seconds form for the decoder. The writer never produces the
            // calendar or checksum form.
            byteToWrite[0] = (byte)(bytes[0] | 0x80);
            byteToWrite[1] = bytes[1];
            byteToWrite[2] = bytes[2];
            byteToWrite[3] = bytes[3];
            byteToWrite[4] = timezoneIdentifier;

            ConfigBytes = byteToWrite;
        }

        /// <summary>
        /// Returns false when the bias is not a multiple of 30*60 or lies outside ±30 steps. The
        /// out byte is then left at 0.
        /// </summary>
        private bool TranslateTimeZoneIdentifierToByte(out byte b)
        {
            b = 0x00;
            int timezoneIdentifier;
            switch (_timeZone.eTimeZone)
            {
                case TimeZones.None:
                    // 0x80 decodes back as bAdj -32, meaning no zone.
                    timezoneIdentifier = 0x80;
                    break;
                default:
                    {
                        int biasMinutes = _timeZone.Bias;
                        if (biasMinutes % (30 * 60) == 0)
                        {
                            timezoneIdentifier = biasMinutes / (30 * 60);
                            if (!(timezoneIdentifier > 30 || timezoneIdentifier < -30))
                            {
                                // Six bits of the step count are kept. For example, -10 becomes
                                // 54, shifted to 0xD8.
                                timezoneIdentifier = (timezoneIdentifier & 0x3F) << 2;
                                if (_timeZone.IsDaylightSavingsTime) timezoneIdentifier |= 0x02;
                                // Only index 1 survives in bit 0. Any other index is written as 0.
                                if (_timeZone.Index == 1) timezoneIdentifier |= 0x01;
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    break;
            }
            b = unchecked((byte)timezoneIdentifier);
            return true;
        }
        #endregion
    }
}
