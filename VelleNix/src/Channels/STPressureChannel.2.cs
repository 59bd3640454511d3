/*
 * Converts a little-endian 16-bit count to absolute pressure in bar. Counts below 16 read as zero,
 * and each count above 16 adds 2e-05 bar. The subtype hook fixes the units and a sensor range of
 * 0.26 to 1.26 bar, whatever subtype it is given.
 */
using System;
using VelleNix.Properties;
using VelleNix.Units;
using MTCommon;

namespace VelleNix.Channels
{
    internal class STPressureChannel : PressureChannel
    {
        internal STPressureChannel() : base(0, Endianness.LittleEndian, new CalCalcTwoPoint(), "Barometric Pressure")
        {
            // The next line reads SensorRange, so SensorRange must already be set. In this class
            // only TranslatePressureSubtype sets it.
            Length = 2;
            // manually define absolute range
            AbsoluteRange = SensorRange.ExtendByPercent(12);
            Resolution = CalculateResolution(SensorRange, 65001);
        }

        internal override double TranslateBytesToReading(byte[] bytes, int index)
        {
            UInt16 reading = BitConverter.ToUInt16(bytes, index);
            // A count of 16 reads as 0 bar and a count of 50016 reads as 1.0 bar.
            if (reading < 16)
                return 0;
            else
                return (reading - 16) * 2e-05;
        }

        internal override byte[] TranslateReadingToBytes(byte[] bytes, double reading, int index)
        {
            // This is the inverse of the decoding: 1.0 bar becomes 50000 + 16 = 50016. The cast to
            // UInt16 drops any fractional count.
            BitConverter.GetBytes((UInt16)((reading / 2e-05) + 16)).CopyTo(bytes, index);
            return bytes;
        }

        protected override void TranslatePressureSubtype(int subtypeId)
        {
            SensorUnit = BarA.Instance;
            DisplayUnit = MillibarA.Instance;
            SensorRange = new Range(0.26, 1.26);
        }
    }
}
