/*
 * Packs and unpacks a two-byte signed decimal: a 7-bit mantissa magnitude in tenths with its own
 * sign bit, and a 3-bit power-of-ten exponent with another sign bit. TranslateToParameter decodes
 * device bytes to mantissa / 10 × 10^exponent and clamps the result. TranslateToBytes applies the
 * same clamps and writes the inverse layout into ConfigBytes.
 */
using System;
using MTCommon.Extensions;
using VelleNix;

namespace VelleNix
{
    /// <summary>
    /// Parameter for translating:
    /// V1 UX100-001
    /// V2 UX120-14
    /// </summary>
    internal class OffsetTypeB : CalibrationParameter
    {
        /// <summary>
        /// A method to translate bytes into a decimal value.
        /// </summary>
        /// <param name="bytes">Bytes received from the device.</param>
        protected override void TranslateToParameter(byte[] bytes)
        {
            // The low three bits of the first byte and the high nibble of the second form the
            // magnitude once shifted down four; for bytes 0x00, 0x52 this gives 5.
            long tempValue = ((bytes[0] & 7) << 8) | (bytes[1] & 240);
            int intValue = bytes[1] & 7;
            tempValue >>= 4;

            //Check whether it is a negative value
            if (bytes[0].BitTest(3))
            {
                tempValue = -tempValue;
            }

            if (bytes[1].BitTest(3))
            {
                intValue = -intValue;
            }

            // Continuing that example, exponent 2 gives 5 / 10 × 100 = 50.
            double result = tempValue / 10.0 * Math.Pow(10, intValue);

            // Math.Sign of zero is zero, so an exact zero stays zero rather than becoming the
            // floor.
            if (Math.Abs(result) < 0.0000001)
            {
                result = Math.Sign(result) * 0.0000001;
            }

            if (Math.Abs(result) > 99000000)
            {
                result = Math.Sign(result) * 99000000;
            }

            AssignValue(result, false);
        }

        /// <summary>
        /// A method to translate set calibration offset into a byte array.
        /// </summary>
        protected override void TranslateToBytes()
        {
            var tempValue = Value.Round(2);

            if (Math.Abs(tempValue) < 0.0000001)
            {
                tempValue = Math.Sign(tempValue) * 0.0000001;
            }

            if (Math.Abs(tempValue) > 99000000)
            {
                tempValue = Math.Sign(tempValue) * 99000000;
            }

            var tempBytes = new byte[2];

            bool sign1 = false;
            bool sign2 = false;

            double mantissa = tempValue.GetMantissa();

            if (mantissa < 0)
            {
                sign1 = true;
            }

            // Shifted by four so that bits 8 to 10 and bits 4 to 7 line up with the decoder's
            // layout.
            int intValue1 = (int)Math.Round(Math.Abs(10f * mantissa)) << 4;

            int intValue2 = tempValue.GetExponent();

            if (intValue2 < 0)
            {
                sign2 = true;
            }

            intValue2 = Math.Abs(intValue2);

            // Keeps the high nibble already in ConfigBytes[0], so ConfigBytes must hold earlier
            // bytes before this runs.
            tempBytes[0] = (byte)((ConfigBytes[0] & 240) | ((intValue1 >> 8) & 0x7));
            tempBytes[1] = (byte)((intValue1 & 240) | (intValue2 & 0x7));

            if (sign1)
            {
                tempBytes[0] |= 0x8;
            }

            if (sign2)
            {
                tempBytes[1] |= 0x8;
            }

            ConfigBytes = tempBytes;
        }
    }
}
