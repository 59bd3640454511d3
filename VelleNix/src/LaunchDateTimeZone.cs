/*
 * Converts a launch date and time zone held in configuration bytes to and from typed values, in
 * one of two layouts fixed by the systime flag given to the constructor. In system-time mode the
 * bytes hold only a 16-bit zone identifier with a whole-hour bias. Otherwise, bit 7 of byte 0
 * chooses between a seconds-since-2000 count followed by a zone byte, and a packed local calendar
 * date followed by a checksum byte. Writing always produces the seconds layout. Setting either
 * property re-encodes the bytes at once, and reading first resets both values to undefined
 * defaults.
 */
using System;
using MTCommon;
using VelleNix.Configuration;

namespace VelleNix
{
    internal class LaunchDateTimeZone : ConfigurationParameter
    {
        private structTimeZone _timeZone;
        /// <summary>
        /// The setter re-encodes immediately, so the zone's Bias, DST flag and Index must fit the
        /// active layout, or the bytes are left as they were.
        /// </summary>
        internal structTimeZone TimeZone { get { return _timeZone; } set { _timeZone = value; TranslateToBytes(); } }

        private DateTime _launchDate;
        /// <summary>
        /// The value is stored as UTC, which is what the encoder subtracts the 2000-01-01 epoch
        /// from and what the calendar decoder also produces.
        /// </summary>
        internal DateTime LaunchDate { get { return _launchDate; } set { _launchDate = value.ToUniversalTime(); TranslateToBytes(); } }

        /// <summary>
        /// Fixed at construction; it selects the layout for both decoding and encoding, and Clone
        /// passes it on.
        /// </summary>
        private bool _systemTime;

        /// <summary>
        /// All parameters should pass in the type of parameter (string), the location in the configuration bytes (int), 
        /// the number of bytes that make up the parameter (int), how the parameter interprets endianness (enumeration), 
        /// and the full set of configuration bytes (byte[]).
        /// </summary>
        internal LaunchDateTimeZone(int location, int length, Endianness endian, byte[] _configBytes, bool systime)
            : base("Launch Date", location, length, endian, _configBytes) {
                // A zone of TimeZones.None is what the encoders write as the "no zone" flag.
                _timeZone = new structTimeZone() { eTimeZone = TimeZones.None, Bias = 0, Name = "Undefined Time Zone", LocalAbbreviation = "None", UTCAbbreviation = "None", IsDaylightSavingsTime = false, Index = -1 };
                // DateTime.MinValue means no launch date; the encoder writes it as zero seconds
                // and the decoder maps zero back to it.
                _launchDate = DateTime.MinValue;
                _systemTime = systime;
                AssociatedCommand = COMCommand.WriteLaunchDateTimezone;
                UpdatesIndependently = false;
        }

        /// <summary>
        /// Copies the current parameter into a new parameter.
        /// </summary>
        /// <returns>Copied configuration parameter.</returns>
        internal override ConfigurationParameter Clone() {
            // Dates outside 2000–2032 are copied field by field, so the bytes are not re-encoded.
            if (this._launchDate < new DateTime(2000, 1, 1) || this.LaunchDate > new DateTime(2032, 1, 1)) {
                LaunchDateTimeZone copy = new LaunchDateTimeZone(Location, Length, Endian, FullConfigurationBytes.Clone() as byte[], _systemTime);
                copy._launchDate = this._launchDate;
                copy._timeZone = this._timeZone;
                return copy;
            }
            // Going through the setters re-encodes the cloned bytes twice, first with the date and
            // then with the zone, so the final bytes reflect both values.
            return new LaunchDateTimeZone(Location, Length, Endian, FullConfigurationBytes.Clone() as byte[], _systemTime) { LaunchDate = this.LaunchDate, TimeZone = this.TimeZone };
        }

        /// <summary>
        /// Writes the parameter and it's value as a string.
        /// </summary>
        /// <returns>Parameter/Value as string.</returns>
        public override string ToString() {
            return Description + ": " + _launchDate.ToString() + "\r\nTime Zone: " + _timeZone.Name + " " + _timeZone.UTCAbbreviation;
        }
        
        /// <summary>
        /// Translates the configuration bytes to the parameter.
        /// </summary>
        protected override void TranslateToParameter() {
            // The defaults are restored first, so an early return such as a "no zone" identifier
            // leaves undefined values rather than stale ones.
            _timeZone = new structTimeZone() { eTimeZone = TimeZones.None, Bias = 0, Name = "Undefined Time Zone", LocalAbbreviation = "None", UTCAbbreviation = "None", IsDaylightSavingsTime = false, Index = -1 };
            _launchDate = DateTime.MinValue;

            byte[] bytArrayT = ConfigBytes;
            if (this._systemTime)
                TranslateTimeZoneIdentifierSystemTimeToReading(bytArrayT);
            else
                TranslateLaunchDateTimeZoneToReading(bytArrayT);
        }

        private void TranslateTimeZoneIdentifierSystemTimeToReading(byte[] bytes) {

            int num = bytes.ToInt32();

            // Bit 15 set is the "no zone" flag, so the default None zone is kept.
            if ((num & 32768) != 0x00)
                return;

            // Bit 14 is the sign of the 15-bit field; OR-ing with -32768 sets bit 15 and above.
            // Example: 0x7FB0 becomes -80.
            if ((num & 16384) != 0x00) //Negative number
                num |= -32768; //sign extend

            // Bits 4 to 14 hold whole hours, so -80 gives (-80 & ~0x0F) >> 4 = -5, which becomes a
            // bias of -300.
            int intBiasMinutes = 60 * ((num & ~0x0F) >> 4);
            // Bit 3 is the daylight-saving flag, and bits 0 to 2 an index from 0 to 7.
            bool bolDST = ((num & (int)BitMask.Val3) != 0x00); //8
            int intIndex = (num & (int)(BitMask.Val0 | BitMask.Val1 | BitMask.Val2));//7

            _timeZone = MTTimeZone.ReadTimeZoneByBias(intBiasMinutes, bolDST, intIndex);
         }

        private void TranslateLaunchDateTimeZoneToReading(byte[] bytArrayT) {
            byte[] dateBytes = new byte[4];

            // Bit 7 of byte 0 marks the seconds-since-2000 layout, which is the layout the encoder
            // writes. That flag bit is masked off before the count is read.
            if (bytArrayT[0].BitTest(7)) {
                //Launch date 
                dateBytes[0] = (byte)(bytArrayT[0] & ~(byte)BitMask.Val7);
                dateBytes[1] = bytArrayT[1];
                dateBytes[2] = bytArrayT[2];
                dateBytes[3] = bytArrayT[3];
                // Big-endian storage is reversed before conversion to an integer.
                if (Endian == Endianness.BigEndian)
                    Array.Reverse(dateBytes);
                UInt32 intSeconds = (UInt32)dateBytes.ToInt32();
                if (intSeconds < 0)
                    throw new ArgumentException(Resources.Translations.InvaliddateBeforeEpoch);

                // A count of zero leaves the date at MinValue. Example: 86400 gives 2000-01-02
                // 00:00 UTC.
                if (intSeconds != 0)
                    _launchDate = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(intSeconds);

                TranslateTimeZoneIdentifierToReading(bytArrayT[4]);
            }
            else {
                //Calendar Date Time
                int chksum = 0;
                // Bytes 0 to 3 are summed with masking, and the result must equal byte 4.
                for (int i = 0; i < 4; i++)
                    chksum = (chksum + bytArrayT[i]) & (int)ByteLimits.Max;

                if ((byte)chksum != bytArrayT[4])
                    throw new ArgumentException(Resources.Translations.InvalidLaunchDateChecksum);

                dateBytes[0] = (byte)bytArrayT[0];
                dateBytes[1] = (byte)bytArrayT[1];
                dateBytes[2] = (byte)bytArrayT[2];
                dateBytes[3] = (byte)bytArrayT[3];

                TranslateCalendarDateTimeToReading(dateBytes);
            }
        }
        
        void TranslateTimeZoneIdentifierToReading(byte TimeZoneIdentifierByte) {
            int iTZ = TimeZoneIdentifierByte;

            // The zone byte is signed; OR-ing with ~0xFF sign-extends it. Example: 0xF6 becomes
            // -10.
            if (TimeZoneIdentifierByte.BitTest(7))
                iTZ |= ~0xFF;        //sign extend TZ byte

            // The bits above bit 1 count half-hour steps of 1800. For -10, (-10 & ~3) >> 2 = -3,
            // giving a bias of -5400. Bit 1 (set in 0xF6) is DST and bit 0 is the index.
            int intBiasMinutes = 30 * 60 * ((iTZ & ~0x03) >> 2);   //iTZ & ~0x03 == iTZ & 0xFC
            bool bolDST = ((iTZ & 2) != 0x00);
            int intIndex = iTZ & 1;

            _timeZone = MTTimeZone.ReadTimeZoneByBias(intBiasMinutes, bolDST, intIndex);
            // If index 1 finds no zone, the lookup is retried with index 0.
            if (_timeZone.eTimeZone == TimeZones.None) {
                if (intIndex > 0) {
                    _timeZone = MTTimeZone.ReadTimeZoneByBias(intBiasMinutes, bolDST, 0);
                }
            }
        }

        /// <summary>
        /// The layout is zero-based: year in byte 0 bits 7-2, month across bits 1-0 and byte 1 bits
        /// 7-6, day in byte 1 bits 5-1, hour across byte 1 bit 0 and byte 2 bits 7-4, minute across
        /// byte 2 bits 3-0 and byte 3 bits 7-6, second in byte 3 bits 5-0. Example: 14 9C D7 85
        /// gives 2005-03-15 13:30:05.
        /// </summary>
        private void TranslateCalendarDateTimeToReading(byte[] abytCalendarDateTimeBytes) {
            int intYear, intMonth, intDay, intHour, intMinute, intSecond;

            intYear = abytCalendarDateTimeBytes[0] >> 2;
            if (intYear > 31)
                throw new ArgumentException(Resources.Translations.InvalidLaunchDate + " " + Resources.Translations.Year + " (" + (2000 + intYear) + ")", "abytCalendarDateTimeBytes");

            intMonth = (abytCalendarDateTimeBytes[0] & 0x03) << 2;
            intMonth |= (abytCalendarDateTimeBytes[1] & 0xC0) >> 6;
            if (intMonth > 0x0B)
                throw new ArgumentException(Resources.Translations.InvalidLaunchDate + " " + Resources.Translations.Month + " (" + (intMonth + 1) + ")", "abytCalendarDateTimeBytes");

            intDay = (abytCalendarDateTimeBytes[1] & 0x3E) >> 1;
            // Only the 0 to 30 range is checked here; a day past the end of its month makes the
            // DateTime constructor throw ArgumentOutOfRangeException.
            if (intDay > 30)
                throw new ArgumentException(Resources.Translations.InvalidLaunchDate + " " + Resources.Translations.Day + " (" + (intDay + 1) + ")", "abytCalendarDateTimeBytes");

            intHour = (abytCalendarDateTimeBytes[1] & 0x01) << 4;
            intHour |= (abytCalendarDateTimeBytes[2] & 0xF0) >> 4;
            if (intHour > 0x17)
                throw new ArgumentException(Resources.Translations.InvalidLaunchDate + " " + Resources.Translations.Hour + " (" + intHour + ")", "abytCalendarDateTimeBytes");

            intMinute = (abytCalendarDateTimeBytes[2] & 0x0F) << 2;
            intMinute |= (abytCalendarDateTimeBytes[3] & 0xC0) >> 6;
            if (intMinute > 0x3B)
                throw new ArgumentException(Resources.Translations.InvalidLaunchDate + " " + Resources.Translations.Minute + " (" + intMinute + ")", "abytCalendarDateTimeBytes");

            intSecond = abytCalendarDateTimeBytes[3] & 0x3F;
            if (intSecond > 0x3B)
                throw new ArgumentException(Resources.Translations.InvalidLaunchDate + " " + Resources.Translations.Second + " (" + intSecond + ")", "abytCalendarDateTimeBytes");

            // The packed fields are local time and are converted to UTC, so they are stored in the
            // same form as values set through LaunchDate.
            DateTime dtmLaunch = new DateTime(2000 + intYear, 1 + intMonth, 1 + intDay, intHour, intMinute, intSecond, DateTimeKind.Local).ToUniversalTime();
            // The check runs after conversion, so a local time just after midnight on 2000-01-01
            // in a zone ahead of UTC falls in 1999 and is rejected.
            if (dtmLaunch < new DateTime(2000, 1, 1))
                throw new ArgumentException(Resources.Translations.InvaliddateBeforeEpoch + " (" + dtmLaunch.ToString(System.Threading.Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortDatePattern) + ")", "abytCalendarDateTimeBytes");

            _launchDate = dtmLaunch;
        }

        /// <summary>
        /// Translates the parameter to a byte array of configuration bytes.
        /// </summary>
        protected override void TranslateToBytes() {
            if (_systemTime)
                TranslateTimeZoneIdentifierSystemTimeToBytes();
            else
                TranslateLaunchDateTimeZoneToBytes();
        }

        private void TranslateTimeZoneIdentifierSystemTimeToBytes() {
            TimeZones tmzn = _timeZone.eTimeZone;
            int intTZIdentifier = 0;
            // For TimeZones.None the bit-15 "no zone" flag is written.
            if (tmzn == TimeZones.None)
                intTZIdentifier = (int)BitMask.Val15;
            else {
                int intTZMinutes = TimeZone.Bias;
                // A bias that is not whole hours, or outside the range below, returns without
                // changing the bytes.
                if (intTZMinutes % 60 != 0)
                    return;     //minutes value is not evenly divisible by 60, therefore not valid!
                intTZIdentifier = intTZMinutes / 60;
                if (intTZIdentifier > 0x0780 || intTZIdentifier < -0x0780)
                    return;
                // The hours move into bits 4 and up; DST goes in bit 3, and an Index from 1 to 7
                // goes in bits 0 to 2. Index 0 or a negative Index writes nothing there.
                intTZIdentifier <<= 4;
                //Set transform
                if (TimeZone.IsDaylightSavingsTime)
                    intTZIdentifier |= (int)BitMask.Val3;
                //Set index
                if (TimeZone.Index > 0 && TimeZone.Index < 0x08)
                    intTZIdentifier |= TimeZone.Index;

                // Negative hours keep their two's-complement bits 4 to 14. Example: a bias of -300
                // gives -5 << 4 = -80, masked to 0x7FB0, which the reader decodes back to -300.
                intTZIdentifier &= 0x7FFF;        //clear last bit (must be zero for valid bias minutes analysis on receive)
            }
            byte[] bytTZBytes = new byte[Length];
            // The identifier fills the first two bytes of a Length-sized buffer, and the rest
            // stays zero.
            intTZIdentifier.ToByteArray(2, 0).CopyTo(bytTZBytes, 0);
            ConfigBytes = bytTZBytes;
        }

        private void TranslateLaunchDateTimeZoneToBytes() {
            byte[] launchDateTimeZoneBytes;
            // The date becomes whole seconds since 2000-01-01; MinValue becomes 0, matching the
            // reader.
            int intSpanSinceEpoch = _launchDate == DateTime.MinValue ? 0 : (int)(_launchDate.Subtract(new DateTime(2000, 1, 1))).TotalSeconds;
            byte[] launchDateBytes = intSpanSinceEpoch.ToByteArray(4, 0);
            if (Endian == Endianness.BigEndian)
                Array.Reverse(launchDateBytes);

            byte tzid = 0;
            // If the zone cannot be encoded, the date is not written either and the previous bytes
            // remain.
            if (!TranslateTimeZoneIdentifierToByte(out tzid))
                return;

            launchDateTimeZoneBytes = new byte[Length];
            // The flag tells the reader to take the seconds branch, which masks this bit off
            // again.
            launchDateTimeZoneBytes[0] = (byte)(launchDateBytes[0] | (byte)BitMask.Val7);     //set bit 15 
            launchDateTimeZoneBytes[1] = (byte)launchDateBytes[1];
            launchDateTimeZoneBytes[2] = (byte)launchDateBytes[2];
            launchDateTimeZoneBytes[3] = (byte)launchDateBytes[3];
            launchDateTimeZoneBytes[4] = tzid;

            ConfigBytes = launchDateTimeZoneBytes;
        }

        private bool TranslateTimeZoneIdentifierToByte(out byte tzid) {
            tzid = 0;
            TimeZones tmzn = _timeZone.eTimeZone;
            int intTZIdentifier = 0;
            if (tmzn == TimeZones.None)
                intTZIdentifier = (int)BitMask.Val7;
            else {

                int intTZMinutes = TimeZone.Bias;
                // The zone byte stores signed half-hour steps of 1800, limited to ±30 steps.
                if (intTZMinutes % 1800 != 0)
                    return false;     //bias is not a whole number of half hours

                intTZIdentifier = intTZMinutes / 1800;
                if (intTZIdentifier > 30 || intTZIdentifier < -30)
                    return false;             //difference in time is more than 15hrs

                // The low 6 bits of the step count move into bits 2 to 7. Example: -3 & 0x3F =
                // 0x3D, shifted to 0xF4, and 0xF6 once the DST bit is added, which the reader
                // decodes back to -5400.
                intTZIdentifier = (intTZIdentifier & 0x3F) << 2;
                //Set transform
                if (TimeZone.IsDaylightSavingsTime)
                    intTZIdentifier |= (int)BitMask.Val1;

                //Set index
                if (_timeZone.Index == 0x01)
                    intTZIdentifier |= (int)BitMask.Val0;
            }

            tzid = (byte)(intTZIdentifier & 0xFF);
            return true;
        }
    }
}
