/*
 * Converts a gain between 0.8 and 1.2 to and from a signed 12-bit count of 0.0001 steps above 1.0.
 * The high eight bits sit in the byte at Location and the low four bits in the upper nibble of the
 * next byte.
 */
using System;

using MTCommon.Extensions;

namespace VelleNix
{
    internal class GainTypeD : CalibrationParameter
    {
        protected override void TranslateToParameter(byte[] b)
        {
            byte[] bytes = new byte[2];
            Array.Copy(b, 0, bytes, 0, 1);
            Array.Copy(Parent.ConfigurationBytes, Location + 1, bytes, 1, 1);
            int result = (bytes[0] << 8 | bytes[1] & 0xF0);
            result >>= 4;
            // Bit 7 is the 12-bit sign bit; e.g. bytes 0xFF,0xF0 give 4095, minus 4096 is -1, so
            // the gain is 0.9999.
            if (bytes[0].BitTest(7))
                result -= 4096;
            double GainValue = 1.0 + (result / 10000.0);
            if (GainValue < .8)
                GainValue = .8;
            if (GainValue > 1.2)
                GainValue = 1.2;
            AssignValue(GainValue, false);
        }

        protected override void TranslateToBytes()
        {
            double temp = Math.Round(this.Value, 4);

            if (temp < .8)
                temp = .8;
            if (temp > 1.2)
                temp = 1.2;
            int result = (int)(10000.0 * (temp - 1));
            result <<= 4;
            byte[] bytes = new byte[2];
            bytes[0] = (byte)(result >> 8);
            // Keeps the low nibble of the next byte unchanged.
            bytes[1] = (byte)((result & 0xF0) | (Parent.ConfigurationBytes[Location + 1] & 0x0F));

            CopyToConfig(bytes, 0, 1);
            Array.Copy(bytes, 1, Parent.ConfigurationBytes, Location + 1, 1);
        }
    }
}
