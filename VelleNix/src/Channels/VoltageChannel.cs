/*
 * Converts a channel's two raw bytes to and from a voltage, scaled by ReferenceRange. Bytes are
 * stored high byte first, and the SignedInt flag in Subtype picks between two's complement and a
 * 15-bit magnitude whose top two bits shift the value by one.
 */
using MTCommon.Extensions;
using System;
using static VelleNix.Device;

namespace VelleNix.Channels
{
    internal abstract class VoltageChannel : Channel
    {
        internal VoltageChannel(int subtype, Endianness endianness, CalCalc calCalc, string name)
            : base(endianness, calCalc, subtype, name)
        {
        }

        internal override double TranslateBytesToReading(byte[] bytes, int start)
        {
            double reading = 0.0;
            if ((Subtype & (int)VoltageType.SignedInt) > 0)
            {
                // Divides the 16-bit value by 32768, giving 0 to just under 2. Subtracting 2 when
                // the top bit is set yields two's complement, so 0xC000 gives 1.5 - 2 = -0.5.
                reading = ((bytes[start] << 8) + bytes[start + 1]) / (double)(0x7FFF + 1);

                // if the number is negative, then flip it to its negative value
                if (bytes[start].BitTest(7))
                {
                    reading -= 2.0;
                }
            }
            else
            {
                // Only the low 15 bits count here, and bits 7 and 6 then shift the result: 0x8000
                // reads 0 + 1 = 1.0, while 0xC000 reads 0.5 - 1 = -0.5.
                reading = (((bytes[start] & 0x7F) << 8) + bytes[start + 1]) / (double)(0x7FFF + 1);

                // if the number is negative, then flip it to its negative value
                if (bytes[start].BitTest(7))
                {
                    if (bytes[start].BitTest(6))
                    {
                        reading--;
                    }
                    else
                    {
                        reading++;
                    }
                }
            }
            return reading * ReferenceRange;
        }

        internal override byte[] TranslateReadingToBytes(byte[] bytes, double reading, int start)
        {
            bool isSigned = (Subtype & (int)VoltageType.SignedInt) > 0;
            int signedValue = (int)Math.Round(reading / ReferenceRange * (0x7FFF + 1));

            if (isSigned)
            {
                if (signedValue < -32768)
                {
                    signedValue = -32768;
                }
                else if (signedValue > 32767)
                {
                    signedValue = 32767;
                }
            }
            else
            {
                // These bounds map back through the read path: 36863 (0x8FFF) reads about 1.125,
                // and -4096 stores as 0xF000, which reads -0.125.
                if (signedValue < -4096)
                {
                    signedValue = -4096;
                }
                else if (signedValue > 36863)
                {
                    signedValue = 36863;
                }
            }

            // For negative counts, the shift and the byte cast produce two's-complement bytes.
            bytes[start] = (byte)(signedValue >> 8);
            bytes[start + 1] = (byte)(signedValue & 0xFF);

            return bytes;
        }
    }
}
