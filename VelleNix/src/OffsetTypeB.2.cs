/*
 * Packs a signed decimal into two bytes as a sign-and-magnitude mantissa in tenths plus a signed
 * power of ten, and unpacks it again, limiting magnitudes to between 1e-07 and 9.9e+07.
 */
using VelleNix.Configuration;
using MTCommon.Extensions;
using System;

namespace VelleNix
{
    /// <summary>
    /// Attributes and methods for OffsetTypeB
    /// </summary>
    internal class OffsetTypeB : CalibrationParameter
    {
        /// <summary>
        /// Always two bytes long, at the given location.
        /// </summary>
        internal OffsetTypeB(int location, Endianness endianness)
            : base(location, 2, endianness, 0.0)
        {
        }

        protected override void TranslateToParameter(byte[] Bytes)
        {
            // The mantissa magnitude comes from bits 0-2 of byte 0 and the high nibble of byte 1,
            // shifted down to 0-127, and bit 3 of each byte is the sign of the mantissa and
            // exponent. For example, 0x01 0x22 gives 18 and exponent 2, so 1.8 * 100 = 180.
            long intValue = ((Bytes[0] & 0x07) << 8) | (Bytes[1] & 0xF0);
            int exponent = Bytes[1] & 0x07;

            intValue >>= 4;
            if (Bytes[0].BitTest(3))
                intValue = -intValue;

            if (Bytes[1].BitTest(3))
                exponent = -exponent;

            double result = intValue / 10.0 * Math.Pow(10, exponent);

            // Math.Sign(0) is 0, so a zero result stays zero instead of becoming 1e-07.
            if (Math.Abs(result) < 1e-07)
                result = Math.Sign(result) * 1e-07;

            if (Math.Abs(result) > 9.9e+07)
                result = Math.Sign(result) * 9.9e+07;

            this.AssignValue(result);
        }

        protected override void TranslateToBytes()
        {
            byte[] tempbytes;
            bool Mneg = false;
            bool Eneg = false;
            double tempVal = MathExtensions.Round(Value, 2);

            if (Math.Abs(tempVal) < 1e-07)
                tempVal = Math.Sign(tempVal) * 1e-07;

            if (Math.Abs(tempVal) > 9.9e+07)
                tempVal = Math.Sign(tempVal) * 9.9e+07;

            double inter = tempVal.GetMantissa();

            if (inter < 0)
                Mneg = true;

            // The mantissa is scaled to tenths and shifted left 4, so its low 4 bits land in the
            // high nibble of byte 1 and bits 4-6 land in the low 3 bits of byte 0.
            int mant = (int)Math.Round(Math.Abs(10 * inter)) << 4;

            int exp = tempVal.GetExponent();

            if (exp < 0)
                Eneg = true;

            exp = Math.Abs(exp);

            tempbytes = new byte[2];
            // Keeps the high nibble already in ConfigBytes[0], so ConfigBytes must hold at least
            // one byte before encoding. Only the low 3 bits of the exponent magnitude are stored.
            tempbytes[0] = (byte)((ConfigBytes[0] & 0xF0) | ((mant >> 8) & 0x07));
            tempbytes[1] = (byte)((mant & 0xF0) | (exp & 0x07));

            if (Mneg)
                tempbytes[0] |= 0x08;

            if (Eneg)
                tempbytes[1] |= 0x08;

            this.ConfigBytes = tempbytes;
        }
    }
}
