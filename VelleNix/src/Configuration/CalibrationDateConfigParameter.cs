/*
 * Stores a calibration date and encodes it into bytes in one of two forms chosen by _serial. One
 * form is a day count from Extensions.MTEPOCH. The other is a packed calendar form holding a year
 * offset from 2000, a zero-based month and a zero-based day. Setting Value encodes it into
 * ConfigBytes, while TranslateToParameter decodes bytes and assigns Value, which encodes again.
 * Decoded values that are out of range fall back to MTEPOCH.
 */
using VelleNix.Util;
using MTCommon;
using MTCommon.Extensions;
using System;
using System.Diagnostics;

namespace VelleNix.Configuration
{
    internal class CalibrationDateConfigParameter : ConfigurationParameter
    {
        #region Data Members
        private bool _serial;
        private DateTime _value;
        #endregion

        #region Constructors
        internal CalibrationDateConfigParameter(int offSet, int paramLength, bool serial)
            : base("Calibration Date", offSet, paramLength)
        {
            Value = DateTimeExtensions.MinValueUTC;
            _serial = serial;
            this._UpdateOn = VelleNix.Configuration.UpdateOn.Never;
        }
        #endregion

        #region Properties
        public DateTime Value
        {
            get { return _value; }
            set
            {
                if (value == _value) return;

                _value = value;
                TranslateToBytes();

                OnPropertyChanged("Value");
            }
        }
        #endregion

        #region Overloaded Functions
        internal override ConfigurationParameter Clone()
        {
            CalibrationDateConfigParameter clone = new CalibrationDateConfigParameter(this.Location, this.Length, this._serial);
            clone.Update(this.GetConfigClone());
            return clone;
        }

        /// <summary>
        /// Convert the data in the data parameter and create a human readable date
        /// </summary>
        /// <param name="data">The byte array of data that needs to converted.</param>
        protected override void TranslateToParameter(byte[] data)
        {
            if (this._serial)
                TranslateSerialToReading(data);
            else
                TranslateCalendartoReading(data);
        }
        private void TranslateSerialToReading(byte[] data)
        {
            // Days are added to MTEPOCH. A result with a year outside 2000–2064 is replaced by the
            // epoch itself.
            DateTime newValue = Extensions.MTEPOCH;

            UInt32 serial = (UInt32)data.ToInt32();
            newValue = newValue.AddDays(serial);

            if (newValue.Year < 2000 || newValue.Year > 2064)
                newValue = Extensions.MTEPOCH;

            this.Value = newValue;
        }
        private void TranslateCalendartoReading(byte[] data)
        {
            DateTime newValue = Extensions.MTEPOCH;

            // Byte 0 holds the year offset in bits 7–2 and the high two month bits in bits 1–0.
            // Byte 1 holds the low two month bits in bits 7–6 and the day in bits 5–1. For
            // example, 0x54 0x9C decodes to offset 21, month index 2 and day index 14.
            int offset = (data[0] & 0xFC) >> 2;
            int month = (data[0] & 0x03) << 2;
                      month |= (data[1] & 0xC0) >> 6;
            int day = (data[1] & 0x3E) >> 1;

            // The six-bit offset can reach 63, but only 0–31 is accepted. Month and day are
            // zero-based, so values above 11 and 30 are rejected.
            if (offset > 31 || month > 11 || day > 30)
            {
                newValue = Extensions.MTEPOCH;
            }
            else
            {
                newValue = newValue.AddYears(offset);
                newValue = newValue.AddMonths(month);
                newValue = newValue.AddDays(day);
            }

            this.Value = newValue;
        }
        protected override void TranslateToBytes()
        {
            if (this._serial)
                this.ConfigBytes = TranslateSerialToBytes();
            else
                this.ConfigBytes = TranslateCalendarToBytes();
        }
        private byte[] TranslateSerialToBytes()
        {
            // An unspecified Kind only triggers a debugger break, and the value is then treated as
            // UTC.
            if (Value.Kind == DateTimeKind.Unspecified)
                if (Debugger.IsAttached) Debugger.Break();
            // TotalDays is truncated to UInt16 and written as two bytes in BitConverter order.
            return BitConverter.GetBytes((UInt16)(DateTime.SpecifyKind(this.Value, DateTimeKind.Utc) - Extensions.MTEPOCH).TotalDays);
        }
        private byte[] TranslateCalendarToBytes()
        {
            DateTime value = DateTime.SpecifyKind(this.Value, DateTimeKind.Utc);
            int offset = value.Year - 2000;
            int month = value.Month - 1;
            int day = value.Day - 1;

            // The packing writes two bytes, so Length must be at least 2.
            byte[] newdata = new byte[this.Length];
            // Each field is shifted and masked into its own bits, which is the reverse of the
            // layout decoded in TranslateCalendartoReading.
            newdata[0] = (byte)((offset << 2) & 0xFC);
            newdata[0] += (byte)((month >> 2) & 0x03);
            newdata[1] = (byte)((month << 6) & 0xC0);
            newdata[1] += (byte)((day << 1) & 0x3E);

            return newdata;
        }
        #endregion
    }
}
