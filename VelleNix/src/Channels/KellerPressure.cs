/*
 * Decodes and encodes a two-byte little-endian pressure count, where counts from 768 upward cover
 * SensorRange in 64000 steps. TranslatePressureSubtype takes the sensor unit and full-scale value
 * from the high byte of the subtype, and both conversions then scale by the resulting SensorRange.
 */
using VelleNix.Properties;
using VelleNix.Units;
using System;
using System.Collections.ObjectModel;
using VelleNix.Helpers;

namespace VelleNix.Channels
{
    class KellerPressure : PressureChannel
    {
        /// <summary>
        /// Full-scale values, indexed by bits 1–5 of the subtype's high byte. The same number is
        /// read as bar or psi depending on bit 0.
        /// </summary>
        private readonly ReadOnlyCollection<double> PSI_KELLER_RANGES = new ReadOnlyCollection<double>(new double[]
        {
            0, 50, 150, 300, 500, 10, 30, 100, .5, 2, 5, 10, 20, 2, 10, 30, 100, 500, 2, 10, 50, 500, 1000
        });

        public KellerPressure(int subtype)
            : base(subtype, Endianness.LittleEndian, new CalCalcTwoPoint(), "Pressure")
        {
            Length = 2;
            // SensorRange is set by TranslatePressureSubtype; readings may run 12 % past it, and
            // its span is 64000 counts.
            AbsoluteRange = SensorRange.ExtendByPercent(12);
            Resolution = CalculateResolution(SensorRange, 64000);
        }

        internal override double TranslateBytesToReading(byte[] bytes, int offset)
        {
            int Count = BitConverter.ToUInt16(bytes, offset);

            const int ZERO_COUNTS = 768;
            const int MAX_COUNTS = 64000;

            // A count below the zero offset gives 0, not SensorRange.Minimum.
            if (Count < ZERO_COUNTS)
                return 0;

            Count -= ZERO_COUNTS;
            return Count / (double)MAX_COUNTS * (double)SensorRange + SensorRange.Minimum;
        }

        internal override byte[] TranslateReadingToBytes(byte[] bytes, double reading, int offset)
        {
            const int ZERO_COUNTS = 768;
            const int MAX_COUNTS = 64000;

            // Inverse of TranslateBytesToReading, with no clamping: the fraction of the range
            // times 64000, plus the 768 offset, cast to ushort.
            BitConverter.GetBytes((ushort)((((reading - SensorRange.Minimum) / (double)SensorRange) * MAX_COUNTS) + ZERO_COUNTS)).CopyTo(bytes, offset);
            return bytes;

        }


        protected override void TranslatePressureSubtype(int subType)
       {
           byte defaultIds = (byte)(subType >> 8);
           // Bit 0 selects bar over psi. If bits 6–7 are both clear the unit is absolute,
           // otherwise gauge. For example, high byte 0x05 has bit 0 set, bits 6–7 clear and index
           // 2, so the range is 0 to 150 bar absolute.
           if ((defaultIds & 1) == 1)
           {
               if (((defaultIds >> 6) & 0x03) == 0)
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
               if (((defaultIds >> 6) & 0x03) == 0)
               {
                   SensorUnit = Unit.GetUnitFromBase(UnitBase.PSIA);
               }
               else
               {
                   SensorUnit = Unit.GetUnitFromBase(UnitBase.PSIG);
               }
           }

           DisplayUnit = SensorUnit;

           // Indices 23 to 31 fall outside the table, and the indexer throws for them.
           double range = PSI_KELLER_RANGES[((defaultIds >> 1) & 0x1F)];


           SensorRange = range < 0 ? new Range(range, 0) : new Range(0, range);
       }
    }

}
