/*
 * Sets a Series 1000 Type 4 pressure channel's units and reference values from a subtype code. Bit
 * 0 picks the unit: 0 gives PSIA and 1 gives PSIG, applied to both the sensor and the display
 * unit. Bits 1 to 4 form a range code that sets ReferenceRange and ReferenceValue.
 */
using VelleNix.Units;
using System;
using VelleNix.Properties;

namespace VelleNix.Channels
{
    /// <summary>
    /// A Type 4 series differential pressure channel.
    /// This specialization is needed only to handle one
    /// of the subtypes that is inconsistant with the others
    /// </summary>
    internal class Series1000Type4PressureChannel : Type4PressureChannel
    {
        /// <summary>
        /// Runs two separate switches in order. The first reads only bit 0 and the second reads
        /// only bits 1 to 4, so the two settings never interact.
        /// </summary>
        protected override void TranslatePressureSubtype(int subtype)
        {
            // Masking leaves only bit 0, so one of the two unit cases always runs.
            switch (subtype & 0x01)
            {
                case 0:
                    Unit temp = PSIA.Instance;
                    DisplayUnit = PSIA.Instance;
                    SensorUnit = temp;
                    break;
                case 1:
                    SensorUnit = DisplayUnit = PSIG.Instance;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("Invalid pressure unit.");
            }

            // For example, subtype 0x07 has bit 0 set, which selects PSIG, and (0x07 & 0x1E) >> 1
            // = 3, which selects a range of 15 with a ReferenceValue of 100.
            switch ((subtype & 0x1E) >> 1)
            {
                case 1:
                    // 0 - 3 PSIG
                    ReferenceRange = 3;
                    ReferenceValue = 50;
                    break;

                case 2:
                    // 0 - 5 PSIG
                    ReferenceRange = 5;
                    ReferenceValue = 50;
                    break;

                case 3:
                    // 0 - 15 PSIG
                    ReferenceRange = 15;
                    ReferenceValue = 100;
                    break;

                case 4:
                    // 0 - 30 PSIG
                    ReferenceRange = 30;
                    ReferenceValue = 100;
                    break;

                case 5:
                    // 0 - 50 PSIG
                    ReferenceRange = 50;
                    ReferenceValue = 100;
                    break;

                case 7:
                    // 0 - 100 PSIG
                    ReferenceRange = 100;
                    ReferenceValue = 100;
                    break;

                case 9:
                    // 0 - 200 PSIG
                    ReferenceRange = 200;
                    ReferenceValue = 100;
                    break;

                case 10:
                    // 0 - 300 PSIG
                    ReferenceRange = 300;
                    ReferenceValue = 100;
                    break;

                case 11:
                    // 0 - 500 PSIG
                    ReferenceRange = 500;
                    ReferenceValue = 100;
                    break;

                case 12:
                    // 0 - 1000 PSIG
                    ReferenceRange = 1000;
                    ReferenceValue = 100;
                    break;

                case 13:
                    // 0 - 2000 PSIG
                    ReferenceRange = 2000;
                    ReferenceValue = 100;
                    break;

                case 14:
                    // 0 - 3000 PSIG
                    ReferenceRange = 3000;
                    ReferenceValue = 100;
                    break;

                case 15:
                    // 0 - 5000 PSIG
                    ReferenceRange = 5000;
                    // Only the 5000 range uses 150 as ReferenceValue. Ranges 3 and 5 use 50, and
                    // every other listed range uses 100.
                    ReferenceValue = 150;
                    break;

                default:
                    // Range codes 0, 6 and 8 have no case and throw here. By then the first switch
                    // has already changed the unit fields, so a caller that catches this exception
                    // sees the new units paired with the previous reference values.
                    throw new NotSupportedException(ExceptionsRes.RangeNotSupported);
            }
        }
    }
}
