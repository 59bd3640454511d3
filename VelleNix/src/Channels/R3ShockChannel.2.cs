/*
 * Decodes signed 16-bit acceleration samples in gravities, and a range update replaces the ranges,
 * step size and calibration together. The step, ReferenceValue, is set in that update rather than
 * in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VelleNix.Units;
using VelleNix.Configuration;
using VelleNix.Helpers;

namespace VelleNix.Channels
{
    internal class R3ShockChannel : Channel, IMultipleRangeChannel
    {
        private readonly MultipleRangeCalibrationInfo calInfos;

        public MultipleRangeCalibrationInfo CalibrationInfos { get { return calInfos; } }

        internal R3ShockChannel(string name)
            : base(Endianness.LittleEndian, new CalCalcTwoPoint(), name)
        {
            Length = 2;

            SensorUnit = Gravities.Instance;
            DisplayUnit = Gravities.Instance;

            AbsoluteRange = new Range(-16, 16);

            SensorRange = new Range(-16, 16);
            ReferenceRange = 16;

            Resolution = 0.00000001;

            calInfos = new MultipleRangeCalibrationInfo();
        }

        internal override double TranslateBytesToReading(byte[] data, int offset)
        {
            // The raw count times ReferenceValue gives gravities: a ValRange of 32 with 16
            // resolution bits gives 32 / 65536 = 0.00048828125, so a count of 2048 reads as 1.0.
            double value = BitConverter.ToInt16(data, offset);
            return value * ReferenceValue;
        }

        internal override byte[] TranslateReadingToBytes(byte[] bytes, double reading, int startIndex)
        {
            // Dividing by the same step and rounding inverts the read, so in that example 1.0 g is
            // stored as count 2048.
            var readingBytes = BitConverter.GetBytes((short)Math.Round(reading / ReferenceValue));
            readingBytes.CopyTo(bytes, startIndex);
            return bytes;
        }

        void IMultipleRangeChannel.Update(DeviceRangeSelection rangeSelection)
        {
            SensorRange = rangeSelection.SensorRange;
            AbsoluteRange = rangeSelection.AbsoluteRange;
            ReferenceRange = SensorRange.Maximum;
            ReferenceValue = AbsoluteRange.ValRange / Math.Pow(2, rangeSelection.ResolutionBits);
            Resolution = rangeSelection.Resolution;

            // First throws when no calibration carries the selected range's Id.
            Calibration = CalibrationInfos.Calibrations.First(x => x.RangeId == rangeSelection.Id);
        }
    }
}
