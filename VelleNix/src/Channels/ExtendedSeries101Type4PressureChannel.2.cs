/*
 * Sets the pressure units and the reference range and value from a pressure subtype. The low two
 * bits choose absolute (PSIA) or gage (PSIG) pressure, and bits 2 to 5 choose one of six ranges;
 * any other code throws. The unit switch has to run first, because the inches-of-water ranges read
 * the SensorUnit.Type that it sets.
 */
using System;
using VelleNix.Units;
using MTCommon;

namespace VelleNix.Channels
{
    internal class ExtendedSeries101Type4PressureChannel : Type4PressureChannel
    {
        internal ExtendedSeries101Type4PressureChannel(int subtype, Endianness endianness, CalCalc calCalc)
            : base(subtype, endianness, calCalc, "Pressure")
        {
        }

        /// <summary>
        /// For example, with pressSubtype 0x31 the low bits 01 give PSIG, and (0x31 &gt;&gt; 2)
        /// &amp; 0x0F = 0xC gives inches of water with ReferenceRange 2. With 0x30, PSIA is chosen
        /// and the 0xC case then throws NotSupportedException.
        /// </summary>
        protected override void TranslatePressureSubtype(int pressSubtype)
        {
            Unit pressureUnit;

            switch (pressSubtype & 0x03)
            {
                case 0:
                    DisplayUnit = pressureUnit = PSIA.Instance;
                    break;
                case 1:
                case 2:
                    SensorUnit = DisplayUnit = pressureUnit = PSIG.Instance;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("Type 5 and 6 pressure subtypes are treated like type 4 subtypes.");
            }

            // This covers case 0, which sets only DisplayUnit above.
            SensorUnit = pressureUnit;

            switch ((pressSubtype >> 2) & 0x0F)
            {
                case 0x3:
                    ReferenceRange = 15;
                    ReferenceValue = 75;
                    break;
                case 0x4:
                    ReferenceRange = 30;
                    ReferenceValue = 75;
                    break;
                case 0x7:
                    ReferenceRange = 100;
                    ReferenceValue = 83.33333333333333;
                    break;
                // Cases 0xC to 0xE are gage-only and replace the PSIG unit chosen above with
                // inches of water gage for both the sensor and the display.
                case 0xC:
                    if (SensorUnit.Type != UnitType.GagePressure)
                        throw new NotSupportedException(VelleNix.Properties.ExceptionsRes.RangeNotSupported);
                    DisplayUnit = pressureUnit = InchesWaterG.Instance;
                    SensorUnit = pressureUnit;

                    ReferenceRange = 2;
                    ReferenceValue = 8.3333333333333339;
                    break;
                case 0xD:
                    if (SensorUnit.Type != UnitType.GagePressure)
                        throw new NotSupportedException(VelleNix.Properties.ExceptionsRes.RangeNotSupported);
                    DisplayUnit = pressureUnit = InchesWaterG.Instance;
                    SensorUnit = pressureUnit;

                    ReferenceRange = 5;
                    ReferenceValue = 16.666666666666668;
                    break;
                case 0xE:
                    if (SensorUnit.Type != UnitType.GagePressure)
                        throw new NotSupportedException(VelleNix.Properties.ExceptionsRes.RangeNotSupported);
                    DisplayUnit = pressureUnit = InchesWaterG.Instance;
                    SensorUnit = pressureUnit;

                    ReferenceRange = 10;
                    ReferenceValue = 20.833333333333332;
                    break;

                // Range codes other than 0x3, 0x4, 0x7 and 0xC to 0xE are rejected.
                default:
                    throw new NotSupportedException(VelleNix.Properties.ExceptionsRes.RangeNotSupported);
            }
        }
    }
}
