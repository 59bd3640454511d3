/*
 * Exposes a diagnostic channel that returns raw integer counts of a given byte width, in pulse
 * units with no calibrator. It can read but never write.
 */
using System;
using static System.BitConverter;

// ReSharper disable once CheckNamespace
namespace VelleNix.Channels
{
    internal class GenericRawChannel : Channel
    {
        public GenericRawChannel(int dataLength) : base(Endianness.LittleEndian, null, 0, "Raw")
        {
            Length = dataLength;
            Resolution = 1;

            // The range is the signed span of the width; for example, 2 bytes gives −32768…32767.
            double halfRange = Math.Pow(2, dataLength * 8 - 1);
            SensorRange = AbsoluteRange = new Range(-halfRange, halfRange - 1);

            // We don't have enough information to know what the units are, but
            // at least previous behavior allowed getting the values.
            DisplayUnit = SensorUnit = Units.Unit.GetUnitFromBase(Units.UnitBase.Pulses);

            IsDiagnostic = true;
        }

        internal override double TranslateBytesToReading(byte[] bytes, int offset)
        {
            // One byte is returned unsigned (0–255). Two, four and eight bytes are read signed
            // through BitConverter, which follows the machine's byte order. Any other width is
            // accepted by the constructor but throws here.
            switch (Length)
            {
                case 1:
                    return bytes[offset];
                case 2:
                    return ToInt16(bytes, offset);
                case 4:
                    return ToInt32(bytes, offset);
                case 8:
                    return ToInt64(bytes, offset);
                default:
                    throw new NotSupportedException();
            }
        }

        internal override byte[] TranslateReadingToBytes(byte[] bytes, double reading, int offset)
        {
            // Encoding is not supported for any width.
            throw new NotSupportedException();
        }
    }
}
