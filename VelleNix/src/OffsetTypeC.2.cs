/*
 * Converts two bytes, both XORed with XORMask, into a double and back. They hold a signed 5-bit
 * power of ten and an 11-bit two's-complement mantissa in hundredths, and magnitudes are limited
 * to between 1e-16 and 9.99e+15.
 */
using VelleNix.Configuration;
using MTCommon.Extensions;
using System;

namespace VelleNix
{
    /// <summary>
    /// Attributes and methods for OffsetTypeC
    /// </summary>
    internal class OffsetTypeC : CalibrationParameter
    {
        internal OffsetTypeC(int length, Endianness endian) : base(length, endian, 0.0)
        {
            XORMask = 0x00;
        }

        /// <summary>
        /// The protected setter lets a subclass choose another mask; with 0x00 the XOR leaves the
        /// bytes unchanged.
        /// </summary>
        protected byte XORMask { get; set; }

        protected override void TranslateToParameter(byte[] Bytes)
        {
            // The exponent is bits 3-7 of byte 0, sign-extended via bit 7, and the mantissa is
            // bits 0-2 of byte 0 followed by byte 1, sign-extended via bit 2. For example, 0x10
            // 0xFA gives exponent 2 and mantissa 250, so 2.50 * 100 = 250.
            int exponent = (Bytes[0] ^ XORMask) & 0xF8;
            long intValue = ((Bytes[0] ^ XORMask) & 0x07) << 8;
            intValue |= (Bytes[1] ^ XORMask) & 0xFF;

            exponent >>= 3;

            if (((byte)(Bytes[0] ^ XORMask)).BitTest(7))
                exponent -= 32;

            if (((byte)(Bytes[0] ^ XORMask)).BitTest(2))
                intValue -= 2048;

            // A nonzero mantissa whose magnitude is outside 100-999 is read as zero.
            if (intValue != 0)
            {
                if (Math.Abs(intValue) < 100 || Math.Abs(intValue) > 999)
                    intValue = 0;
            }

            double result = intValue / 100.0 * Math.Pow(10, exponent);

            // A zero result stays zero, because Math.Sign(0) is 0.
            if (Math.Abs(result) < 1e-16)
                result = Math.Sign(result) * 1e-16;
            else if (Math.Abs(result) > 9.99e+15)
                result = Math.Sign(result) * 9.99e+15;

            this.AssignValue(result);
        }

        protected override void TranslateToBytes()
        {
            double tempVal = Value.Round(3);

            if (Math.Abs(tempVal) < 1e-16)
                tempVal = Math.Sign(tempVal) * 1e-16;
            else if (Math.Abs(tempVal) > 9.99e+15)
                tempVal = Math.Sign(tempVal) * 9.99e+15;

            int mant = (int)Math.Round(100 * tempVal.GetMantissa());
            // Shifting left 3 and masking with 0xF8 keeps the low 5 bits of the exponent, so a
            // negative exponent is stored in two's complement, as decode expects.
            int exp = tempVal.GetExponent() << 3;

            byte[] tempBytes = new byte[2];
            tempBytes[0] = (byte)(((exp & 0xF8) | ((mant >> 8) & 0x07)) ^ XORMask);
            tempBytes[1] = (byte)((mant & 0xFF) ^ XORMask);

            this.ConfigBytes = tempBytes;
        }
    }
}
