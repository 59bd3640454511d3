/*
 * Supplies the subtype mapping for a Series 101 pressure channel built on Type4PressureChannel,
 * with big-endian byte order and two-point calibration. Bit 0 of the subtype selects absolute or
 * gauge PSI. Bits 1 to 4 select ReferenceRange and ReferenceValue from the same table that
 * Series101Type1PressureChannel uses. Range codes without a case throw NotSupportedException. So
 * do the inches-of-water codes on absolute sensors.
 */
using VelleNix.Properties;
using VelleNix.Units;

namespace VelleNix.Channels
{
    internal class Series101Type4PressureChannel : Type4PressureChannel
    {
        /// <summary>
        /// The constructor does no setup of its own. The subtype, byte order, calibration and name
        /// all go to Type4PressureChannel.
        /// </summary>
        internal Series101Type4PressureChannel(int subtype)
            : base(subtype, Endianness.BigEndian, new CalCalcTwoPoint(), "Pressure")
        {
        }

        protected override void TranslatePressureSubtype(int subtypeId)
        {
            // When bit 0 is clear, both units are PSI absolute. When it is set, both share PSI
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

            // For subtypeId 14, bit 0 is clear, so the unit is absolute, and (14 >> 1) & 15 = 7,
            // which selects a range of 100 with a reference value of about 83.33.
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
                    // This check must run after the bit 0 branch, because it reads the unit chosen
                    // there. Subtype 26 is absolute with code 13 and throws, while subtype 27 is
                    // gauge and gets inches of water.
                    if (SensorUnit.Type != UnitType.GagePressure)
                        throw new System.NotSupportedException(VelleNix.Properties.ExceptionsRes.RangeNotSupported);
                    SensorUnit = InchesWaterG.Instance;

                    ReferenceRange = 5;
                    ReferenceValue = 16.666666666666668;
                    break;

                case 14:
                    if (SensorUnit.Type != UnitType.GagePressure)
                        throw new System.NotSupportedException(VelleNix.Properties.ExceptionsRes.RangeNotSupported);
                    SensorUnit = InchesWaterG.Instance;

                    ReferenceRange = 10;
                    ReferenceValue = 20.833333333333332;
                    break;

                // Codes 1, 5, 6, 8 to 12 and 15 reach this default and throw.
                default:
                    throw new System.NotSupportedException(VelleNix.Properties.ExceptionsRes.RangeNotSupported);
            }
        }
    }
}
