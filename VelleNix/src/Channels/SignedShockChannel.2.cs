/*
 * Reads a signed 16-bit big-endian shock value, or in a four-byte layout the larger-magnitude of
 * two such values. It divides by 65536 and ReferenceValue when reading and multiplies by both when
 * writing.
 */
using System;

namespace VelleNix.Channels
{
    internal class SignedShockChannel : UnsignedShockChannel
    {
        internal override double TranslateBytesToReading(byte[] buffer, int offset)
        {
            // Convert minimum value
            var min = (buffer[offset] << 8) + buffer[offset + 1];
            // Sign-extends the 16-bit value, so 0xFFFF (65535) becomes -1.
            if (min > Int16.MaxValue)
                min -= UInt16.MaxValue + 1;

            // If 4 bytes available, convert maximum value
            if (Length == 4)
            {
                // The second value replaces the first only when its magnitude is strictly larger,
                // so a tie keeps the first.
                var max = (buffer[offset + 2] << 8) + buffer[offset + 3];
                if (max > Int16.MaxValue)
                    max -= UInt16.MaxValue + 1;

                // If maximum value exceeds absolute value of the minimum value, use it instead
                if (Math.Abs(max) > Math.Abs(min))
                    min = max;
            }

            // For example, raw 0x4000 (16384) with ReferenceValue 1 gives 16384 / 65536 = 0.25.
            return min / ((double)UInt16.MaxValue + 1) / ReferenceValue;
        }

        internal override byte[] TranslateReadingToBytes(byte[] buffer, double reading, int offset)
        {
            int bitReading = (int)Math.Round(reading * ReferenceValue * (UInt16.MaxValue + 1));

            // Clamps to the Int16 range so the two bytes hold a valid signed value.
            if (bitReading < Int16.MinValue)
                bitReading = Int16.MinValue;
            else if (bitReading > Int16.MaxValue)
                bitReading = Int16.MaxValue;

            // Because the second slot is written as zero, a read-back selects the first value
            // unless the first is also zero.
            if (Length == 4)
            {
                buffer[offset + 2] = 0; //Max space
                buffer[offset + 3] = 0; //Max space
            }

            buffer[offset] = (byte)(bitReading >> 8);
            buffer[offset + 1] = (byte)(bitReading);
            return buffer;
        }
    }
}
