/*
 * Reads and writes shock values stored as signed 16-bit big-endian counts and takes everything
 * else from UnsignedShockChannel. A count of 65536 corresponds to a reading of 1 / ReferenceValue.
 * With Length 4 the channel holds two counts: reading keeps the one with the larger magnitude, and
 * writing fills only the first.
 */
using System;

namespace VelleNix.Channels
{
    /// <summary>
    /// A mathematical model of a shock channel with signed integers
    /// </summary>
    internal class SignedShockChannel : UnsignedShockChannel
    {
        internal SignedShockChannel(int range, Endianness endianness, CalCalc calCalculator, string name)
            : base(range, endianness, calCalculator, name)
        {
        }

        internal override double TranslateBytesToReading(byte[] buffer, int index)
        {
            // Counts of 32768 and above are two's complement negatives. For example, 0xFF00
            // (65280) becomes −256 and reads as −256 / 65536 / ReferenceValue.
            var hResult = (buffer[index] << 8) + buffer[index + 1];
            if (hResult >= 32768)
            {
                hResult = hResult - 65536;
            }

            if (Length == 4)
            {
                var lResult = (buffer[index + 2] << 8) + buffer[index + 3];
                if (lResult >= 32768)
                {
                    lResult = lResult - 65536;
                }

                // Use the reading with the greater magnitude.
                if (Math.Abs(lResult) > Math.Abs(hResult))
                {
                    // If the two magnitudes are equal, the first count is kept.
                    hResult = lResult;
                }
            }

            return hResult / 65536.0 / ReferenceValue;
        }

        internal override byte[] TranslateReadingToBytes(byte[] buffer, double reading, int index)
        {
            // Math.Round uses banker's rounding by default, so an exact half count rounds to the
            // even neighbour. Results outside −32768 to 32767 saturate at those limits.
            var hResult = (int)Math.Round(reading * ReferenceValue * (1 << 16));
            if (hResult < -32768)
            {
                hResult = -32768;
            }
            else if (hResult > 32767)
            {
                hResult = 32767;
            }

            if(Length == 4)
            {
                // The second reading is zeroed so it does not override the first.
                buffer[index + 2] = (byte)0;
                buffer[index + 3] = (byte)0;
            }

            // Shifting a negative int keeps its sign bits, and the byte casts keep only the low
            // eight bits, so −256 is written as 0xFF, 0x00.
            buffer[index] = (byte)(hResult >> 8);
            buffer[index + 1] = (byte)(hResult);

            return buffer;
        }
    }
}
