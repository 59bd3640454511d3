/*
 * Pressure channel whose raw unsigned 16-bit value carries an offset of 16 counts and a scale of
 * 0.00002 bar per count. Readings are in bar absolute and are shown in millibar absolute.
 */
using System;
using VelleNix.Units;
using MTCommon;

namespace VelleNix.Channels
{
    /// <summary>
    /// A single pressure channel, for use with the <see cref="VelleNix.Items.STPressure"/> device.
    /// </summary>
    internal class STPressureChannel : PressureChannel
    {
        internal STPressureChannel() : base(0, Endianness.LittleEndian, new CalCalcTwoPoint(), Strings.Pressure)
        {
            Length = 2;
            // Reads SensorRange, which this class sets only in TranslatePressureSubtype.
            AbsoluteRange = SensorRange.ExtendByPercent(12);
            Resolution = CalculateResolution(SensorRange, 65001);
        }

        internal override double TranslateBytesToReading(byte[] bytes, int index)
        {
            // For example, raw 50016 gives (50016 − 16) × 0.00002 = 1.0 bar. Raw values below the
            // offset read as zero instead of going negative.
            var raw = BitConverter.ToUInt16(bytes, index);

            if (raw < 16)
                return 0;

            return (raw - 16) * 0.00002;
        }

        internal override byte[] TranslateReadingToBytes(byte[] bytes, double reading, int index)
        {
            // This is the inverse of the read: 1.0 / 0.00002 = 50000, plus 16 gives 50016. The
            // cast drops any fraction.
            var newBytes = BitConverter.GetBytes((ushort)((reading / .00002) + 16));
            newBytes.CopyTo(bytes, index);
            return bytes;
        }

        protected override void TranslatePressureSubtype(int _)
        {
            // The subtype argument is ignored, so every instance gets the same units and a
            // 0.26–1.26 bar range.
            SensorUnit = BarA.Instance;
            DisplayUnit = MillibarA.Instance;
            SensorRange = new Range(0.26, 1.26);
        }
    }
}
