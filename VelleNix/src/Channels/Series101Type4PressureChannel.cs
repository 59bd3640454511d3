/*
 * Decodes a pressure subtype code for a Type4PressureChannel, setting the unit and the
 * ReferenceRange and ReferenceValue pair. The decoding matches the Series101Type1PressureChannel
 * table: bit 0 chooses absolute or gage PSI, and bits 1–4 choose the range. The two
 * inches-of-water ranges are allowed only for gage subtypes, and any other range code throws
 * NotSupportedException.
 */
using System;
using VelleNix.Properties;
using VelleNix.Units;

namespace VelleNix.Channels
{
    internal class Series101Type4PressureChannel : Type4PressureChannel
    {
        protected override void TranslatePressureSubtype(int subtype)
        {
            // Bit 0 clear gives PSIA; bit 0 set gives PSIG.
            if ((subtype & 0x1) == 0)
                SensorUnit = DisplayUnit = PSIA.Instance;
            else
                DisplayUnit = SensorUnit = PSIG.Instance;

            // For example, subtype 0x09 has bit 0 set, so it is PSIG, and (9 >> 1) & 0xf = 4, so
            // it uses range 30 with value 75.
            switch ((subtype >> 1) & 0xf)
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
                    ReferenceValue = 5000.0 / 60.0;
                    break;

                // Rejects absolute subtypes. SensorUnit becomes inches of water while DisplayUnit
                // keeps PSIG.
                case 13:
                    if (SensorUnit.Type != UnitType.GagePressure)
                        throw new NotSupportedException(ExceptionsRes.RangeNotSupported);

                    SensorUnit = InchesWaterG.Instance;

                    ReferenceRange = 5;
                    ReferenceValue = 1000.0 / 60.0;
                    break;

                case 14:
                    if (SensorUnit.Type != UnitType.GagePressure)
                        throw new NotSupportedException(ExceptionsRes.RangeNotSupported);

                    SensorUnit = InchesWaterG.Instance;

                    ReferenceRange = 10;
                    ReferenceValue = 1250.0 / 60.0;
                    break;

                // Range codes 1, 5, 6, 8–12 and 15 land here.
                default:
                    throw new NotSupportedException(ExceptionsRes.RangeNotSupported);
            }
        }
    }

}
