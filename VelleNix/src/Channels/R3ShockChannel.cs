/*
 * Two-byte little-endian acceleration channel in gravities, which starts at ±16 g. Raw signed
 * counts are multiplied by ReferenceValue to get a reading. Calling IMultipleRangeChannel.Update
 * with a selected device range replaces the ranges, resolution and ReferenceValue, and selects the
 * calibration whose RangeId matches that range.
 */
namespace VelleNix.Channels
{
    #region NameSpaces

    using System;
    using System.Collections.Immutable;
    using System.Linq;

    using VelleNix.Calculations;
    using VelleNix.Configuration;
    using VelleNix.Translators;
    using VelleNix.Units;

    using MTCommon;

    #endregion

    internal class R3ShockChannel : Channel, IMultipleRangeChannel
    {
        private readonly MultipleRangeCalibrationInfo calibrationInfo;

        internal R3ShockChannel(string serialNumber)
            : base(Endianness.LittleEndian, new CalCalcTwoPoint(), serialNumber)
        {
            this.Length = 2;
            Unit gravity = Gravities.Instance;
            DisplayUnit = SensorUnit = gravity;
            DisplayUnit = Gravities.Instance;
            AbsoluteRange = new Range(-16, 16);
            SensorRange = new Range(-16, 16);
            this.ReferenceRange = 16;
            Resolution = 0.00000001;
            this.calibrationInfo = new MultipleRangeCalibrationInfo();
        }

        public MultipleRangeCalibrationInfo CalibrationInfos => this.calibrationInfo;

        internal override double TranslateBytesToReading(byte[] bytes, int index)
        {
            // Converts the signed 16-bit count to gravities by multiplying it by ReferenceValue,
            // the size of one count.
            return BitConverter.ToInt16(bytes, index) * this.ReferenceValue;
        }

        internal override byte[] TranslateReadingToBytes(byte[] byteArray, double value, int offset)
        {
            // Inverse of the read: the value is divided by ReferenceValue and rounded to the
            // nearest count before its two bytes are written at offset.
            BitConverter.GetBytes((short) Math.Round(value / this.ReferenceValue)).CopyTo(byteArray, offset);
            return byteArray;
        }

        void IMultipleRangeChannel.Update(DeviceRangeSelection selectedRange)
        {
            this.SensorRange = selectedRange.SensorRange;
            this.AbsoluteRange = selectedRange.AbsoluteRange;
            this.ReferenceRange = this.SensorRange.Maximum;
            // One count equals the absolute range span divided by 2^bits. For example, a ValRange
            // of 32 with 16 bits gives 32 / 65536 = 0.00048828125 g.
            this.ReferenceValue = this.AbsoluteRange.ValRange / Math.Pow(2d, selectedRange.ResolutionBits);
            this.Resolution = selectedRange.Resolution;
            // First throws InvalidOperationException when no calibration has the selected range's
            // Id.
            this.Calibration = this.CalibrationInfos.Calibrations.First(cal => cal.RangeId == selectedRange.Id);
        }
    }
}
