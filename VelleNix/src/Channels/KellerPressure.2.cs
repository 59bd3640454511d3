/*
 * Converts a Keller pressure sensor's 16-bit count, read in the platform's byte order by
 * BitConverter, into pressure and back. Counts of 768 and above map linearly through 64000 steps
 * across SensorRange. TranslatePressureSubtype decodes a key byte from the subtype index to choose
 * PSI or bar, absolute or gauge, and the full-scale value from the table. That choice must be made
 * before readings are translated.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using VelleNix.Units;
using MTCommon;
using VelleNix.Properties;

namespace VelleNix.Channels
{
    internal class KellerPressure : PressureChannel
    {
        /// <summary>
        /// Full-scale values are picked by bits 1–5 of the key byte.
        /// </summary>
        private readonly ReadOnlyCollection<double> pressures = new List<double>() { 10, 16, 20, 25, 40, 50, 60, 75, 100, 160, 250, 300, 400, 500, 600, 750, 800, 1000, 1100, 1200, 1600, 1800, 2000, 2500, 3000, 3600, 4000, 5000, 8000, 10000, 15000, 20000, 25000, 30000, 40000, 60000, 100000 }.AsReadOnly();
        internal override double TranslateBytesToReading(byte[] data, int startIndex)
        {
            ushort adcValue = BitConverter.ToUInt16(data, startIndex);
            if (adcValue < 768)
                return 0; // value below full scale, min pressure
            else
            {
                // Translate to 0 - 64000
                adcValue -= 768;

                // A raw count of 33536 becomes 32768 after the offset, so the result is half of
                // SensorRange above its minimum.
                return (adcValue / 64000.0) * SensorRange + SensorRange.Minimum;

            }
        }

        internal override byte[] TranslateReadingToBytes(byte[] data, double inputValue, int startIndex)
        {
            // This is the inverse of the reading formula: the fraction of SensorRange is scaled to
            // 64000 steps, and 768 is added back.
            BitConverter.GetBytes((ushort)(((inputValue - SensorRange.Minimum) / SensorRange) * 64000 + 768)).CopyTo(data, startIndex);

            return data;
        }

        protected override void TranslatePressureSubtype(int index)
        {
            // The key is bits 8–15 of the index. Bit 0 chooses bar (1) or PSI (0), nonzero bits
            // 6–7 choose gauge over absolute, and bits 1–5 index the table. For example, key 0x13
            // gives BarsA with a range of 0 to 160, because (0x13 >> 1) & 31 = 9.
            byte key = (byte)(index >> 8);

            if ((key & 1) == 1)
            {
                if ((key >> 6) == 0)
                    SensorUnit = Unit.GetUnitFromBase(UnitBase.BarsA);
                else
                    SensorUnit = Unit.GetUnitFromBase(UnitBase.BarsG);
            }
            else
            {
                if ((key >> 6) == 0)
                    SensorUnit = Unit.GetUnitFromBase(UnitBase.PSIA);
                else
                    SensorUnit = Unit.GetUnitFromBase(UnitBase.PSIG);
            }

            DisplayUnit = SensorUnit;

            double val = pressures[(key >> 1) & 31];
            if (val < 0)
                SensorRange = new Range(val, 0);
            else
                SensorRange = new Range(0, val);
        }
    }
}
