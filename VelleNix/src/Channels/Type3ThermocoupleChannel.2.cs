/*
 * Decodes and encodes a thermocouple channel's two-byte signed big-endian count, mapping 1048575
 * counts to 2500 units.
 */
using System;
using MTCommon;
using MTCommon.Extensions;

namespace VelleNix.Channels
{
    internal class Type3ThermocoupleChannel : ThermocoupleChannel
    {
        internal override double TranslateBytesToReading(byte[] bytes, int offset)
        {
            int reading = (((int)bytes[offset] << 8) | ((int)bytes[offset + 1]));
            // Applies the two's-complement sign. Example: 0x80 0x00 gives -32768, which scales to
            // about -78.1.
            if (bytes[offset].BitTest(7))
                reading -= 65536;

            return 2500d * (reading / 1048575d);
        }

        internal override byte[] TranslateReadingToBytes(byte[] bytes, double reading, int offset)
        {
            double internalValue = (1048575 * (reading / 2500d));
            // Clamps to the signed 16-bit range before rounding and splitting into the high byte,
            // then the low byte.
            if (reading < 0 && internalValue - 1 < -32768)
                internalValue = -32768;
            else if (internalValue > 32767)
                internalValue = 32767;

            int temp = (int)Math.Round(internalValue);
            bytes[offset] = (byte)(temp >> 8);
            bytes[offset + 1] = (byte)(temp);
            return bytes;
        }
    }
}
