using System;
using MTCommon.Extensions;
using VelleNix;

namespace VelleNix
{
    /// <summary>
    /// Parameter for translating:
    ///
    /// U16-001
    /// U16-010
    /// U16-011
    /// U12-012
    /// U12-043
    /// U17-006
    /// U15-001
    /// UX100-011
    /// </summary>
    internal class OffsetTypeE : CalibrationParameter
    {
        internal OffsetTypeE(int location, Endianness endianness)
            : base(location, 1, endianness, 0.0)
        {
        }

        /// <summary>
        /// A method to translate bytes into a decimal value.
        /// </summary>
        /// <param name="bytes">Bytes received from the device.</param>
        protected override void TranslateToParameter(byte[] bytes)
        {
            // Bits 5-7 are a 3-bit two's-complement field offset by -2, giving exponents -6..1.
            // Bits 0-4 are a 5-bit two's-complement mantissa.
            int intValE = ((bytes[0] & 224) >> 5) - 2;

            int intValM = bytes[0] & 31;

            //Check if bit 7 is set then it's a negative value
            if (bytes[0].BitTest(7))
            {
                intValE = intValE - 8;
            }

            //Check if bit 4 is set then it's a negative value
            if (bytes[0].BitTest(4))
            {
                intValM = intValM - 32;
            }

            //Used to eleminate conversion error at limits
            if (intValM != 0)
            {
                // Only single-digit mantissas (1..9 in magnitude) are kept; others decode as zero.
                // Example: 0x45 gives exponent 0 and mantissa 5, so the value is 5.
                if (Math.Abs(intValM) < 1 || Math.Abs(intValM) > 9)
                {
                    intValM = 0;
                }
            }

            double result = intValM * Math.Pow(10, intValE);

            // These limits match the format's extremes, 1 * 10^-6 and 9 * 10^1. Zero stays zero.
            if (Math.Abs(result) < 0.000001)
            {
                result = Math.Sign(result) * 0.000001;
            }
            else if (Math.Abs(result) > 90)
            {
                result = Math.Sign(result) * 90;
            }

            AssignValue(result, false);
        }

        /// <summary>
        /// A method to translate set calibration offset into a byte array.
        /// </summary>
        protected override void TranslateToBytes()
        {
            var tempValue = Value.Round(1);

            if (Math.Abs(tempValue) < 0.000001)
            {
                tempValue = Math.Sign(tempValue) * 0.000001;
            }
            else if (Math.Abs(tempValue) > 90)
            {
                tempValue = Math.Sign(tempValue) * 90;
            }

            int intValueM = (int)Math.Round(tempValue.GetMantissa()) & 255;
            // The +2 undoes the decoder's offset, and bits 5-7 take the low three bits of the
            // result.
            int intValueE = (tempValue.GetExponent() + 2) << 5 & 255;

            var tempBytes = new byte[1];
            // The two fields do not overlap, so + combines them the same way | would.
            tempBytes[0] = (byte)((intValueE & 0xE0) + (intValueM & 0x1F));

            ConfigBytes = tempBytes;
        }
    }
}
