/*
 * Decodes a pressure subtype code into the unit and range of a big-endian Type4 pressure channel.
 * TranslatePressureSubtype first resets CalCalc to a new two-point calibration. Bit 0 of the code
 * then selects absolute or gauge PSI for both the display and sensor units. Bits 1 to 4 select
 * ReferenceRange and ReferenceValue from a fixed table, and a field value missing from that table
 * throws.
 */
using VelleNix.Properties;
using VelleNix.Units;
using System;

namespace VelleNix.Channels
{
    internal class Series1000Type4PressureChannel : Type4PressureChannel
    {
        /// <summary>
        /// Uses "Pressure" as the channel name when none is given.
        /// </summary>
        internal Series1000Type4PressureChannel(int subtype)
            : this(subtype, "Pressure")
        {
        }

        internal Series1000Type4PressureChannel(int subtype, string name)
            : base(subtype, Endianness.BigEndian, new CalCalcTwoPoint(), name)
        {
        }

        protected override void TranslatePressureSubtype(int value)
        {
            // Masking with 0x1 leaves only 0 or 1, so one of the two unit cases always applies.
            int unitCase = value & 0x1;
            // Creating a new calibration object here discards whatever calibration the channel
            // held for an earlier subtype.
            CalCalc = new CalCalcTwoPoint();
            switch (unitCase)
            {
                case 0:
                    DisplayUnit = SensorUnit = PSIA.Instance;
                    break;
                case 1:
                    DisplayUnit = SensorUnit = PSIG.Instance;
                    break;
                default:
                    throw new ArgumentOutOfRangeException($"{nameof(unitCase)} is out of range - {unitCase}");
            }

            // For example, value 0x7 has bit 0 set (PSIG), and (7 >> 1) & 0xf = 3 gives
            // ReferenceRange 15 with ReferenceValue 100.
            int gRangeCase = (value >> 1) & 0xf;
            switch (gRangeCase)
            {
                case 1:
                    ReferenceRange = 3;
                    ReferenceValue = 50;
                    break;
                case 2:
                    ReferenceRange = 5;
                    ReferenceValue = 50;
                    break;
                case 3:
                    ReferenceRange = 15;
                    ReferenceValue = 100;
                    break;
                case 4:
                    ReferenceRange = 30;
                    ReferenceValue = 100;
                    break;
                case 5:
                    ReferenceRange = 50;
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
                case 13:
                    ReferenceRange = 2000;
                    ReferenceValue = 100;
                    break;
                case 14:
                    ReferenceRange = 3000;
                    ReferenceValue = 100;
                    break;
                case 15:
                    ReferenceRange = 5000;
                    ReferenceValue = 150;
                    break;
                // Field values 0, 6 and 8 land here. By then the units and CalCalc have already
                // been changed.
                default:
                    throw new NotSupportedException(ExceptionsRes.RangeNotSupported);
            }
        }
    }
}
