/*
 * Holds a calibration date stored in configuration bytes either as a day count from
 * Extensions.MTEPOCH or as packed year, month and day fields, chosen by the serialType flag.
 * Setting Value re-encodes through TranslateToBytes into ConfigBytes, and decoding sets Value, so
 * a read also re-encodes. Decoded dates outside the accepted range fall back to MTEPOCH.
 */
using System;
using System.Diagnostics;
using MTCommon.Extensions;

namespace VelleNix.Configuration
{
    internal class CalibrationDateConfigParameter : ConfigurationParameter
    {
        #region Private and Protected Members

        private bool _serialType;
        private DateTime _value;
        #endregion

        internal CalibrationDateConfigParameter(int location, int length, bool serialType)
            : base("CalibrationDate", location, length)
        {
            Value = DateTimeExtensions.MinValueUTC;
            _serialType = serialType;
            _UpdateOn = VelleNix.Configuration.UpdateOn.Never;
        }

        #region Public Members
        /// <summary>
        /// Gets the value in the parameter.
        /// </summary>
        public DateTime Value
        {
            get { return _value; }
            set
            {
                if (value == _value)
                {
                    return;
                }
                _value = value;
                TranslateToBytes();
                OnPropertyChanged("Value");
            }
        }

        internal override ConfigurationParameter Clone()
        {
            // The copy keeps the same location, length and encoding mode, then takes its content
            // from GetConfigClone through Update.
            CalibrationDateConfigParameter copy = new CalibrationDateConfigParameter(Location, Length, this._serialType);
            copy.Update(GetConfigClone());
            return copy;
        }

        #endregion

        #region Protected Methods
        protected override void TranslateToParameter(byte[] bytes)
        {
            if (_serialType)
                TranslateSerialToReading(bytes);

            else
                TranslateCalendartoReading(bytes);
        }

        private void TranslateSerialToReading(byte[] bytes)
        {
            DateTime tempDateTime = Extensions.MTEPOCH;
            // The raw bytes are read as a day offset from MTEPOCH.
            UInt32 days = (UInt32)bytes.ToInt32();
            tempDateTime = tempDateTime.AddDays(days);

            // Dates that land outside the years 2000 to 2064 are treated as invalid and replaced
            // by the epoch.
            if (tempDateTime.Year < 2000 || tempDateTime.Year > 2064)
                tempDateTime = Extensions.MTEPOCH;

            Value = tempDateTime;

        }

        private void TranslateCalendartoReading(byte[] bytes)
        {
            DateTime tempDateTime = Extensions.MTEPOCH;
            // Layout: byte 0 bits 7–2 hold the year offset; byte 0 bits 1–0 and byte 1 bits 7–6
            // hold the zero-based month; byte 1 bits 5–1 hold the zero-based day. Byte 1 bit 0 is
            // unused.
            int Year_Part = (bytes[0] & 0xFC) >> 2;
            int Month_Part = ((bytes[0] & 0x03) << 2);
            Month_Part |= (bytes[1] & 0xC0) >> 6;
            int Day_Part = (bytes[1] & 0x3E) >> 1;

            // The fields are offsets added to MTEPOCH in the order years, months, then days.
            // Out-of-range fields yield the epoch.
            if (Year_Part > 31 || Month_Part > 11 || Day_Part > 30)
            {
                tempDateTime = Extensions.MTEPOCH;
            }
            else
            {
                tempDateTime = tempDateTime.AddYears(Year_Part);
                tempDateTime = tempDateTime.AddMonths(Month_Part);
                tempDateTime = tempDateTime.AddDays(Day_Part);
            }

            Value = tempDateTime;
        }

        protected override void TranslateToBytes()
        {
            if (_serialType)
            {
                ConfigBytes = TranslateSerialToBytes();
            }
            else
            {
                ConfigBytes = TranslateCalendarToBytes();
            }
        }

        private byte[] TranslateSerialToBytes()
        {
            // An unspecified Kind breaks into an attached debugger, but the value is then treated
            // as UTC anyway.
            if (Value.Kind == DateTimeKind.Unspecified)
            {
                if (Debugger.IsAttached)
                    Debugger.Break();
            }

            DateTime dateTimeUtc = DateTime.SpecifyKind(Value, DateTimeKind.Utc);
            // Whole days since the epoch are truncated to 16 bits, so the result is always two
            // bytes regardless of Length.
            UInt16 val = (UInt16)(dateTimeUtc - Extensions.MTEPOCH).TotalDays;

            return BitConverter.GetBytes(val);
        }

        private byte[] TranslateCalendarToBytes()
        {
            DateTime dateTimeUtc = DateTime.SpecifyKind(Value, DateTimeKind.Utc);

            // Example: year offset 23, month index 2 and day index 14 encode to 0x5C, 0x9C, and
            // decoding those bytes gives 23, 2 and 14 again. Bytes past the second stay zero.
            int Year = dateTimeUtc.Year - 2000;
            int Month = dateTimeUtc.Month - 1;
            int Day = dateTimeUtc.Day - 1;

            byte[] bytes = new byte[this.Length];

            bytes[0] =	(byte)((Year << 2) & 0xFC);
            bytes[0] +=	(byte)((Month >> 2) & 0x03);
            bytes[1] =	(byte)((Month << 6) & 0xC0);
            bytes[1] +=	(byte)((Day << 1) & 0x3E);
          
            return bytes;
        }
        #endregion
    }
}
