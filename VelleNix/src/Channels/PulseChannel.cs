/*
 * Stores a pulse count as an unsigned integer of 1 to 4 bytes in the channel's byte order. The
 * range is 0 to 2^(8·Length) - 1 and the resolution is one pulse.
 */
using VelleNix.Units;
using MTCommon;
using MTCommon.Extensions;
using System;
using System.Linq;

namespace VelleNix.Channels
{
    /// <summary>
    /// Represents a pulse channel.
    /// </summary>
    internal class PulseChannel : Channel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PulseChannel" /> class.
        /// </summary>
        /// <param name="endianness"></param>
        /// <param name="length">byte length (1-4)</param>
        internal PulseChannel(Endianness endianness, int length)
            : base(endianness, null, "Onset")
        {
            Length = length;
            if (Length < 1 || Length > 4)
            {
                throw new ArgumentOutOfRangeException("length");
            }

            SensorUnit = DisplayUnit = Pulse.Instance;
            ReferenceRange = Math.Pow(2, Length * 8);
            ReferenceValue = 1;
            AbsoluteRange = SensorRange = new Range(0, ReferenceRange - 1);
            Resolution = 1;
        }

        /// <inheritdoc/>
        internal override double TranslateBytesToReading(byte[] buf, int start)
        {
            if (Endianness == Endianness.BigEndian)
            {
                // Big-endian treats the last byte as the least significant. Each byte is widened
                // to uint before shifting and summed as long, so a 4-byte count above int.MaxValue
                // stays positive.
                return Enumerable.Range(0, Length).Sum(i => (long)((uint)(buf[start + Length - 1 - i]) << i * 8));
            }
            else
            {
                return Enumerable.Range(0, Length).Sum(i => (long)((uint)(buf[start + i]) << i * 8));
            }
        }

        /// <inheritdoc/>
        internal override byte[] TranslateReadingToBytes(byte[] buf, double reading, int start)
        {
            // Clamps to the range the byte count can hold; for example, Length 2 limits readings
            // to 0..65535.
            reading = Math.Max(0, reading);
            reading = Math.Min(Math.Pow(256.0, Length) - 1, reading);

            // BitConverter returns the bytes in host order. On a little-endian host the first
            // Length bytes are the low-order ones, so 300 gives 2C 01, which is written reversed
            // as 01 2C for big-endian.
            byte[] value = BitConverter.GetBytes((uint)Math.Round(reading));
            if (Endianness == Endianness.BigEndian)
            {
                Array.Copy(value.Take(Length).Reverse().ToArray(), 0, buf, start, Length);
            }
            else
            {
                Array.Copy(value, 0, buf, start, Length);
            }

            return buf;
        }
    }
}
