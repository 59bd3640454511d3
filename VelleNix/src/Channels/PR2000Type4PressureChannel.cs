/*
 * Decodes a PR2000 pressure subtype code into the channel's pressure unit and its reference range
 * and value. The low two bits pick the unit, and bits two to five pick the range. Any code outside
 * the listed cases throws, so a subtype that is accepted always leaves both the unit and the
 * reference settings assigned.
 */
using VelleNix.Properties;
using VelleNix.Units;
using System;

namespace VelleNix.Channels
{
    /// <summary>
    /// Represents a PSI channel for the PR2000.
    /// </summary>
    internal class PR2000Type4PressureChannel : Type4PressureChannel
    {
        /// <inheritdoc/>
        protected override void TranslatePressureSubtype(int subType)
        {
            // Mode 0 is absolute (PSIA), modes 1 and 2 both give gauge (PSIG), and mode 3 is
            // rejected.
            int modeValue = subType & 3;
            switch (modeValue)
            {
                case 0:
                    SensorUnit = DisplayUnit = PSIA.Instance;
                    break;
                case 1:
                case 2:
                    DisplayUnit = PSIG.Instance;
                    SensorUnit = PSIG.Instance;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("subType");
            }

            // The range code comes from bits 2-5. For example, subType 29 gives mode 29 & 3 = 1
            // (PSIG) and range (29 >> 2) & 15 = 7, so ReferenceRange is 100.
            int rangeValue = (subType >> 2) & 15;
            switch (rangeValue)
            {
                case 3:
                    ReferenceRange = 15;
                    ReferenceValue = 100;
                    break;
                case 4:
                    ReferenceRange = 30;
                    ReferenceValue = 100;
                    break;
                case 7:
                    ReferenceRange = 100;
                    ReferenceValue = 100;
                    break;
                case 9:
                    ReferenceRange = 200;
                    ReferenceValue = 100;
                    break;
                case 10:
                    ReferenceRange = 300;
                    ReferenceValue = 100;
                    break;
                case 11:
                    ReferenceRange = 500;
                    ReferenceValue = 100;
                    break;
                case 12:
                    ReferenceRange = 1000;
                    ReferenceValue = 100;
                    break;
                case 14:
                    ReferenceRange = 5000;
                    ReferenceValue = 150;
                    break;
                // Range codes 0-2, 5, 6, 8, 13 and 15 have no entry and throw.
                default:
                    throw new NotSupportedException(ExceptionsRes.RangeNotSupported);
            }
        }
    }
}
