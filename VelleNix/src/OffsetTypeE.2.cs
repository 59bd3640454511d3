/*
 * Packs a signed value into one byte as a single signed digit and a signed power of ten, and
 * unpacks it, limiting magnitudes to between 1e-06 and 90.
 */
using System;
using VelleNix.Configuration;
using MTCommon.Extensions;

namespace VelleNix
{
    /// <summary>
    /// Attributes and methods for OffsetTypeE
    /// </summary>
    internal class OffsetTypeE : CalibrationParameter
    {
        protected override void TranslateToParameter(byte[] Bytes)
        {
            // Bits 5-7 hold the exponent offset by 2, with bit 7 as its sign, and bits 0-4 hold
            // the digit, with bit 4 as its sign. For example, 0x63 gives exponent 1 and digit 3,
            // so 30.
            int exponent = ((Bytes[0] & 0xE0) >> 5) - 2;
            int mantissa = Bytes[0] & 0x1F;

            if (Bytes[0].BitTest(7))
                exponent -= 8;

            if (Bytes[0].BitTest(4))
                mantissa -= 32;

            if (mantissa != 0)
            {
                // A nonzero digit above 9 in magnitude is treated as zero.
                if (Math.Abs(mantissa) < 1 || Math.Abs(mantissa) > 9)
                    mantissa = 0;
            }

            double result = mantissa * Math.Pow(10, exponent);

            if (Math.Abs(result) < 1e-06)
                result = Math.Sign(result) * 1e-06;
            else if (Math.Abs(result) > 90.0)
                result = Math.Sign(result) * 90.0;

            this.AssignValue(result);
        }

        protected override void TranslateToBytes()
        {
            double tempVal = Value.Round(1);

            if (Math.Abs(tempVal) < 1e-06)
                tempVal = Math.Sign(tempVal) * 1e-06;
            else if (Math.Abs(tempVal) > 90.0)
                tempVal = Math.Sign(tempVal) * 90.0;

            int mant = (int)Math.Round(tempVal.GetMantissa()) & 0xFF;
            // The exponent is offset by 2 to undo the decode bias and shifted into bits 5-7.
            int exp = ((tempVal.GetExponent() + 2) << 5) & 0xFF;

            byte[] tempBytes = new byte[1];
            // The masks keep the exponent and digit fields apart, so adding them gives the same
            // result as OR-ing them.
            tempBytes[0] = (byte)((exp & 0xE0) + (mant & 0x1F));

            ConfigBytes = tempBytes;
        }
    }
}
