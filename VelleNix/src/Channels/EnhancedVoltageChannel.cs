/*
 * Derives a little-endian voltage channel's length, scale, offset, units and limits from packed
 * subtype fields. All the work happens in InitializeProperties. Subtype bits give the byte width,
 * a divider, a gain code and a volts flag. These set the counts per unit, then ReferenceRange,
 * Resolution and ReferenceValue, and last the reading limits, rounded to a power-of-ten step. With
 * the flag set the unit is volts and the scale values are converted by a factor of 1000; with it
 * clear the unit is millivolts.
 */
using VelleNix.Units;
using MTCommon.Extensions;
using System;
using System.Diagnostics.CodeAnalysis;

// ReSharper disable once CheckNamespace
namespace VelleNix.Channels
{
    [SuppressMessage("Globalization", "CA1305:Specify IFormatProvider", Justification = "Default Format Provider Acceptable in Emp")]
    internal class EnhancedVoltageChannel : PotentialChannel
    {
        private readonly bool _ignoreDivider;

        protected EnhancedVoltageChannel(int subtype, bool ignoreDivider, string name) : base(Endianness.LittleEndian, new CalCalcTwoPoint(), subtype, name)
        {
            // This must be assigned before InitializeProperties runs, because the flag step reads
            // IgnoreDivider.
            _ignoreDivider = ignoreDivider;
            InitializeProperties();
        }

        protected bool IgnoreDivider => _ignoreDivider;

        protected override void InitializeProperties()
        {
            Length = ((byte)Subtype).BitTest(1) ? 3 : 2;

            int shiftAmount = Length * 8;
            double maxCount = Math.Pow(2, shiftAmount - 1);

            // Bits 8–20 form the divider, bits 21–23 the gain code and bit 24 the volts flag,
            // which IgnoreDivider forces off.
            double divider = ((Subtype >> 8) & 0xFF) + 256 * ((Subtype >> 16) & 0x1F);
            int range = ((Subtype >> 21) & 0x7);
            bool mV = ((byte)(Subtype >> 24)).BitTest(0) && !IgnoreDivider;

            double rangeInMv;
            switch (range)
            {
                case 1:
                    rangeInMv = 100;
                    break;
                case 2:
                    rangeInMv = 50;
                    break;
                case 3:
                    rangeInMv = 20;
                    break;
                case 4:
                    rangeInMv = 10;
                    break;
                case 5:
                    rangeInMv = 5;
                    break;
                case 6:
                    rangeInMv = 2;
                    break;
                default:
                    rangeInMv = 1;
                    break;
            }

            // A 3-byte channel has 256 times the counts of a 2-byte one, so the counts per unit
            // are scaled by 1 or by 256.
            int divisor = 1 << (shiftAmount - 16);
            rangeInMv *= divisor;

            if (mV)
            {
                divider *= 10;
            }
            else
            {
                if (range == 7)
                {
                    // Code 7 without the flag fixes full scale at 1250 mV. For two bytes, 32768 /
                    // 26.2144 = 1250.
                    rangeInMv = maxCount / 1250;
                }
                else
                {
                    rangeInMv *= 10;
                }
            }

            // Example with two bytes, code 1 and the flag clear: 100 × 10 = 1000 counts per mV, so
            // ReferenceRange is 32.768 and Resolution is 0.001.
            ReferenceRange = maxCount / rangeInMv;
            double refValue = -divider;

            Resolution = 1 / rangeInMv;
            Units.Unit tempUnit;
            if (mV)
            {
                tempUnit = Units.Volts.Instance;
                SensorUnit = Units.Volts.Instance;

                DisplayUnit = tempUnit;
                ReferenceRange /= 1000;
                refValue /= 1000;
                Resolution /= 1000;
                rangeInMv *= 1000;
                divider /= 1000;
            }
            else
            {
                tempUnit = Units.Millivolts.Instance;
                SensorUnit = Units.Millivolts.Instance;

                DisplayUnit = tempUnit;
            }

            // Rounds Resolution to one decimal place past the power of ten at or above it.
            // octaveReading is that power of ten × 1000 × 100 per extra byte, and the limits are
            // truncated to it.
            var nearestDecimalPlace = -(int)Math.Ceiling(Math.Log10(Resolution)) + 1;
            Resolution = Math.Round(Resolution, nearestDecimalPlace);
            var octaveReading = Math.Pow(10, Math.Ceiling(Math.Log10(Resolution))) * 1000 * Math.Pow(10, (Length - 2) * 2); // Rounds number up to the nearest power of 10

            double minReading = -(maxCount - 1) / rangeInMv + divider;
            if (mV && (minReading < -8))
            {
                minReading = -8;
            }
            else
            {
                // Truncating toward zero keeps the limits inside the span the counts can reach. In
                // the example above, ±32.767 becomes ±32, because octaveReading is 1.
                minReading = -(int)(-minReading / octaveReading) * octaveReading;
            }

            double maxReading = ((maxCount - 1) / rangeInMv) + divider;
            if (!mV)
            {
                // Without the flag the limits are clipped to ±1200 mV.
                maxReading = Math.Min(maxReading, 1200);
                minReading = Math.Max(minReading, -1200);
            }
            maxReading = (int)(maxReading / octaveReading) * octaveReading;

            AbsoluteRange = new MTCommon.Range(minReading, maxReading);
            SensorRange = new MTCommon.Range(minReading, maxReading);
            ReferenceValue = refValue;
        }
    }
}
