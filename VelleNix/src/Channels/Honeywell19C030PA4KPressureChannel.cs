/*
 * Converts two-byte little-endian raw counts from a pressure sensor to pressure and back. The
 * conversion is linear, with 100 counts held back at each end of the 16-bit scale. The constructor
 * reads SensorRange as the base constructor leaves it, then picks one of two scale pairs and
 * derives the absolute range and resolution. TranslatePressureSubtype decodes the second byte of a
 * subtype into units and a reference range, then resets SensorRange to start at zero. Both
 * translations use the constructor's fields and SensorRange.ValRange at the time they are called.
 */
using System;
using VelleNix.Units;
using MTCommon;

namespace VelleNix.Channels
{
    internal class Honeywell19C030PA4KPressureChannel : PressureChannel
    {
        private readonly double rawCountSpan;
        private readonly double pressureSpan;
        private readonly double outputScale;

        internal Honeywell19C030PA4KPressureChannel(int range)
            : base(range, Endianness.LittleEndian, new CalCalcTwoPoint(), Properties.CalTypeRes.HoneywellPressure)
        {
            Length = 2;

            // Length must already be 2: 1 << 16 = 65536, minus 200 leaves 65336 usable counts, 100
            // at each end.
            rawCountSpan = (1 << (Length * 8)) - 200;

            // A full scale of exactly 5000 uses the 0.0386/0.0375 pair; every other maximum uses
            // 0.027/0.025.
            if (SensorRange.Maximum == 5000)
            {
                outputScale = 0.0386;
                pressureSpan = 0.0375;
            }
            else
            {
                outputScale = 0.027;
                pressureSpan = 0.025;
            }

            // Resolution is derived from the sensor span spread over the 65336 usable counts.
            AbsoluteRange = SensorRange.ExtendByPercent(12);
            Resolution = CalculateResolution(SensorRange, rawCountSpan);
        }

        internal override double TranslateBytesToReading(byte[] recordBytes, int index)
        {
            // Worked example with the 0.027/0.025 pair and a ValRange of 100: raw 100 gives (0 −
            // 0.001) / 0.025 × 100 = -4. Raw 65436 gives (0.027 − 0.001) / 0.025 × 100 = 104.
            return (((BitConverter.ToUInt16(recordBytes, index) - 100) / rawCountSpan * outputScale - 0.001) / pressureSpan * SensorRange.ValRange);
        }

        internal override byte[] TranslateReadingToBytes(byte[] inputBytes, double reading, int index)
        {
            // This is the exact inverse of the read formula, rounded to the nearest whole count
            // before the cast to ushort.
            BitConverter.GetBytes((ushort)Math.Round(((reading / SensorRange.ValRange * pressureSpan + 0.001) / outputScale * rawCountSpan + 100))).CopyTo(inputBytes, index);
            return inputBytes;
        }

        protected override void TranslatePressureSubtype(int subtype)
        {
            // Only bits 8 to 15 of the subtype are decoded.
            var mode = (byte) (subtype >> 8);
            // Bit 0 chooses bars when set and PSI when clear. Bits 6 and 7 both clear give the A
            // unit, and any other value gives the G unit.
            if ((mode & 0x01) == 1)
            {
                if (((mode >> 6) & 0x03) == 0)
                {
                    SensorUnit = Unit.GetUnitFromBase(UnitBase.BarsA);
                }
                else
                {
                    SensorUnit = Unit.GetUnitFromBase(UnitBase.BarsG);
                }
            }
            else
            {
                if (((mode >> 6) & 0x03) == 0)
                {
                    SensorUnit = Unit.GetUnitFromBase(UnitBase.PSIA);
                }
                else
                {
                    SensorUnit = Unit.GetUnitFromBase(UnitBase.PSIG);
                }
            }

            DisplayUnit = SensorUnit;

            // Bits 1 to 5 form the range code, and only the listed codes are accepted. For
            // example, mode 0x1F gives code 15, a reference range of 5000 and BarsA, while codes
            // such as 0, 1, 6 or 8 throw.
            switch((mode >> 1) & 0x1f)
            {
                case (2):
                    ReferenceRange = 5;
                    break;
                case (3):
                    ReferenceRange = 15;
                    break;
                case (4):
                    ReferenceRange = 30;
                    break;
                case (5):
                    ReferenceRange = 50;
                    break;
                case (7):
                    ReferenceRange = 100;
                    break;
                case (9):
                    ReferenceRange = 200;
                    break;
                case (10):
                    ReferenceRange = 300;
                    break;
                case (11):
                    ReferenceRange = 500;
                    break;
                case (12):
                    ReferenceRange = 1000;
                    break;
                case (13):
                    ReferenceRange = 2000;
                    break;
                case (14):
                    ReferenceRange = 3000;
                    break;
                case (15):
                    ReferenceRange = 5000;
                    break;
                default:
                    throw new NotSupportedException(Properties.ExceptionsRes.RangeNotSupported);
            }

            // SensorRange starts at zero, so its span always equals the reference range used by
            // the translations.
            SensorRange = new Range(0, ReferenceRange);
        }
    }
}
