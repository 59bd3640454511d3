/*
 * Handles 12-bit compact pressure sensors whose subtype index encodes the unit and the full scale.
 * Bit 0 picks PSIA or PSIG, and bits 1–4 pick ReferenceRange from a fixed set. The constructor
 * reads ReferenceRange, which TranslatePressureSubtype sets, to derive the absolute and sensor
 * ranges and the resolution. Readings are big-endian 16-bit counts centred on 0x8000, and the full
 * count span covers 2.5 × ReferenceRange.
 */
using VelleNix.Units;
using VelleNix.Properties;
using MTCommon;
using System;

namespace VelleNix.Channels
{
    internal class LowResolutionPressureChannel : PressureChannel
    {
        /// <summary>
        /// Used for 12-bit Compact pressure sensors
        /// </summary>
        /// <param name="index">Index from PressureTypeList</param>
        internal LowResolutionPressureChannel(int index)
            : base(index, Endianness.BigEndian, new CalCalcTwoPoint(), "Pressure")
        {
            Length = 2;
            // The absolute range reaches 20 % beyond the sensor range on each side. For example,
            // ReferenceRange 100 gives -20 to 120.
            AbsoluteRange = new Range(-0.2 * ReferenceRange, 1.2 * ReferenceRange);
            SensorRange = new Range(0, ReferenceRange);
            Resolution = TranslatePressureResolutionLowRes(ReferenceRange, 12);
        }

        protected override void TranslatePressureSubtype(int index)
        {
            switch (index & 1) // Check for units
            {
                case 0:
                    SensorUnit = DisplayUnit = PSIA.Instance;
                    break;
                case 1:
                    SensorUnit = DisplayUnit = PSIG.Instance;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("Invalid pressure unit");
            }

            // Range codes 0, 1, 6 and 8 are not listed and throw NotSupportedException. For
            // example, index 0x0F gives PSIG, because bit 0 is 1, and code (0x0F >> 1) & 15 = 7,
            // which selects 100.
            switch ((index >> 1) & 15) // Check for range
            {
                case 2: // 5 Absolute, 5.5 Relative
                    ReferenceRange = 5;
                    break;
                case 3: // 15 Absolute, 15.5 Relative
                    ReferenceRange = 15;
                    break;
                case 4: // 30 Absolute, 30.5 Relative
                    ReferenceRange = 30;
                    break;
                case 5: // 50 Absolute, 50.5 Relative
                    ReferenceRange = 50;
                    break;
                case 7: // 100 Absolute, 100.5 Relative
                    ReferenceRange = 100;
                    break;
                case 9: // 200 Absolute, 200.5 Relative
                    ReferenceRange = 200;
                    break;
                case 10: // 300 Absolute, 300.5 Relative
                    ReferenceRange = 300;
                    break;
                case 11: // 500 Absolute, 500.5 Relative
                    ReferenceRange = 500;
                    break;
                case 12: // 1000 Absolute, 1000.5 Relative
                    ReferenceRange = 1000;
                    break;
                case 13: // 2000 Absolute
                    ReferenceRange = 2000;
                    break;
                case 14: // 3000 Absolute 
                    ReferenceRange = 3000;
                    break;
                case 15: // 5000 Absolute
                    ReferenceRange = 5000;
                    break;
                default:
                    throw new NotSupportedException(ExceptionsRes.RangeNotSupported);
            }
        }

        /// <summary>
        /// Retrieves the resolution of the pressure channel.
        /// </summary>
        /// <param name="resolution">The number of bits representing the pressure</param>
        /// <returns>The resolution of the pressure channel</returns>
        private double TranslatePressureResolutionLowRes(double range, int resolution)
        {
            // With 12 bits, this is 4096 / 2.5 = 1638.4, which is passed on to CalculateResolution
            // together with the range.
            double referenceValue = (1 << resolution) / 2.5;
            return CalculateResolution(range, referenceValue);
        }

        internal override double TranslateBytesToReading(byte[] data, int startIndex)
        {
            int n = 0;
            // The high byte comes first, matching the BigEndian order passed to the base
            // constructor.
            n = (data[startIndex] << 8) + data[startIndex + 1];

            // Count 0x8000 reads as zero, and each count is worth 2.5 × ReferenceRange / 65536.
            // For example, with ReferenceRange 100, n = 0xC000 gives 250 × 0.25 = 62.5.
            return 2.5 * ReferenceRange * (double)((double)(n - 0x8000) / 0x10000);
        }

        internal override byte[] TranslateReadingToBytes(byte[] data, double inputValue, int startIndex)
        {
            int n = 0;

            // This is the inverse of the reading formula, rounded to the nearest count. For
            // example, 62.5 with ReferenceRange 100 gives 65536 × 62.5 / 250 + 32768 = 0xC000.
            n = (int)Math.Round(0x10000 * inputValue / (2.5 * ReferenceRange)) + 0x8000;

            // Values beyond ±1.25 × ReferenceRange saturate at the ends of the 16-bit count
            // instead of wrapping around.
            if (n < 0)
                n = 0;
            else if (n > 0xFFFF)
                n = 0xFFFF;

            data[startIndex] = (byte)(n >> 8);
            data[startIndex + 1] = (byte)n;

            return data;
        }
    }
}
