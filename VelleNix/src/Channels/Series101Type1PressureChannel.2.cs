/*
 * Decodes a two-byte big-endian pressure count using ReferenceRange and ReferenceValue, which come
 * from the subtype. In the subtype, bit 0 selects absolute or gauge and bits 1 to 4 select a range
 * code. TranslatePressureSubtype sets the units and both reference values. The constructor body
 * then reads them to build the ranges and resolution, and both translation methods use them to
 * scale. A range code with no case throws NotSupportedException. So do the inches-of-water codes
 * when bit 0 is clear.
 */
using System;
using VelleNix.Properties;
using VelleNix.Units;
using MTCommon;

namespace VelleNix.Channels
{
    internal class Series101Type1PressureChannel : PressureChannel
    {
        internal Series101Type1PressureChannel(int subtypeId) : base(subtypeId, Endianness.BigEndian, new CalCalcTwoPoint(), "Pressure")
        {
            Length = 2;
            SensorRange = new Range(0, ReferenceRange);
            AbsoluteRange = SensorRange;
            // With ReferenceValue 75 the denominator is 6553600 × 0.0075 = 49152.
            double resolutionDenominator = 6553600.0 * (ReferenceValue / 10000.0);
            Resolution = CalculateResolution(ReferenceRange, resolutionDenominator);
        }

        protected override void TranslatePressureSubtype(int subtypeId)
        {
            // An even subtype gives PSI absolute for both units, and an odd subtype gives PSI
            // gauge.
            if ((subtypeId & 1) == 0)
            {
                SensorUnit = PSIA.Instance;
                DisplayUnit = PSIA.Instance;
            }
            else
            {
                SensorUnit = DisplayUnit = PSIG.Instance;
            }

            // For subtypeId 7, bit 0 is set, so the unit is gauge, and (7 >> 1) & 15 = 3, which
            // selects a range of 15 with a reference value of 75.
            int range = (subtypeId >> 1) & 15;
            switch (range)
            {
                case 0:
                    ReferenceRange = 1;
                    ReferenceValue = 15;
                    break;

                case 2:
                    ReferenceRange = 5;
                    ReferenceValue = 50;
                    break;

                case 3:
                    ReferenceRange = 15;
                    ReferenceValue = 75;
                    break;

                case 4:
                    ReferenceRange = 30;
                    ReferenceValue = 75;
                    break;

                case 7:
                    ReferenceRange = 100;
                    ReferenceValue = 83.33333333333333;
                    break;

                case 13:
                    // Codes 13 and 14 are accepted only when bit 0 has already chosen a gauge
                    // unit. Only SensorUnit switches to inches of water, while DisplayUnit stays
                    // PSIG.
                    if (SensorUnit.Type != UnitType.GagePressure)
                        throw new NotSupportedException(VelleNix.Properties.ExceptionsRes.RangeNotSupported);
                    SensorUnit = InchesWaterG.Instance;

                    ReferenceRange = 5;
                    ReferenceValue = 16.666666666666668;
                    break;

                case 14:
                    if (SensorUnit.Type != UnitType.GagePressure)
                        throw new NotSupportedException(VelleNix.Properties.ExceptionsRes.RangeNotSupported);
                    SensorUnit = InchesWaterG.Instance;

                    ReferenceRange = 10;
                    ReferenceValue = 20.833333333333332;
                    break;

                // Range codes 1, 5, 6, 8 to 12 and 15 have no case and throw.
                default:
                    throw new NotSupportedException(VelleNix.Properties.ExceptionsRes.RangeNotSupported);
            }
        }

        internal override double TranslateBytesToReading(byte[] bytes, int index)
        {
            // The first byte is the high part. With ReferenceRange 15 and ReferenceValue 75 the
            // middle factor is 10 / 0.075 ≈ 133.33. A combined count of 24576 gives 0.00375 ×
            // 133.33 × 15 = 7.5.
            return (((bytes[index] << constants.byteShift) + bytes[index + 1]) / 6553600.0) * (10.0 / (ReferenceValue / 1000.0)) * ReferenceRange;
        }

        internal override byte[] TranslateReadingToBytes(byte[] bytes, double reading, int index)
        {
            // This runs the decoding in reverse: 7.5 / 15 / 133.33 × 100 = 0.375, and 0.375 ×
            // 65536 = 24576. The cast truncates, and the high byte is written first.
            int value = (int)(65536 * (reading / ReferenceRange / (10.0 / (ReferenceValue / 1000.0)) * 100.0));
            bytes[index] = (byte)(value >> constants.byteShift);
            bytes[index + 1] = (byte)(value);
            return bytes;
        }
    }
}
