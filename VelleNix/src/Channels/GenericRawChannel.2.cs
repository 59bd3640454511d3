/*
 * Exposes raw signed counts as a diagnostic channel measured in pulses, with a range set by the
 * byte length; readings can be decoded but not encoded.
 */
using System;

namespace VelleNix.Channels
{
    internal class GenericRawChannel : Channel
    {
        public GenericRawChannel(int length) : base(Endianness.LittleEndian, null, 0, "RAW_COUNT")
        {
            Length = length;
            Resolution = 1;

            // For example, length 2 gives 2^15, so the range is -32768 to 32767.
            double range = Math.Pow(2, (length * 8) - 1);

            SensorRange = AbsoluteRange = new MTCommon.Range(-range, range - 1);

            DisplayUnit = SensorUnit = Units.Unit.GetUnitFromBase(Units.UnitBase.Pulses);

            IsDiagnostic = true;
        }

        internal override double TranslateBytesToReading(byte[] data, int idx)
        {
            // Multi-byte lengths use BitConverter, which reads in the host's byte order. One-byte
            // values come back unsigned as 0 to 255, and lengths other than 1, 2, 4 and 8 throw.
            switch (Length)
            {
                case 1:
                    return data[idx];
                case 2:
                    return BitConverter.ToInt16(data, idx);
                case 4:
                    return BitConverter.ToInt32(data, idx);
                case 8:
                    return BitConverter.ToInt64(data, idx);
            }
            throw new NotSupportedException();
        }

        internal override byte[] TranslateReadingToBytes(byte[] data, double value, int index)
        {
            throw new NotSupportedException();
        }
    }
}
