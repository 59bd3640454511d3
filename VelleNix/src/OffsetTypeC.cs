using System;
using MTCommon.Extensions;
using VelleNix;
using MTCommon;

namespace VelleNix
{
    /// <summary>
    /// Parameter for translating:
    /// U12-007
    /// U12-008
    /// U12-009
    /// U12-013
    /// U12-016
    /// U12-017
    /// U12-018
    /// U12-042
    /// </summary>
    internal class OffsetTypeC : CalibrationParameter
    {
        /// <summary>
        /// A constructor for OffsetTypeC that sets the size, endian, and current value parameters.
        /// </summary>
        /// <param name="size">The length of the data array.</param>
        /// <param name="endian">The endianness of the logger.</param>
        internal OffsetTypeC(int size, Endianness endian)
            : base(size, 2, endian, 0)
        {
            // Every byte is XORed with this mask on both read and write, so decoding and encoding
            // stay symmetric for any mask; 0 leaves bytes unchanged.
            XORMask = 0x00;
        }

        #region Properties

        /// <summary>
        /// Set to 0. There does not appear to be a XORMask set for this class of loggers.
        /// </summary>
        protected byte XORMask { get; set; }

        #endregion Properties

        /// <summary>
        /// A method to translate bytes into a decimal value.
        /// </summary>
        /// <param name="bytes">Bytes received from the device.</param>
        protected override void TranslateToParameter(byte[] bytes)
        {
            // Byte 0 bits 3-7 hold a 5-bit two's-complement exponent (-16..15). Byte 0 bits 0-2
            // together with byte 1 hold an 11-bit two's-complement mantissa (-1024..1023).
            int tempExpo = (bytes[0] ^ XORMask) & 248;
            long tempVal = ((bytes[0] ^ XORMask) & 0x07) << 8;
            tempVal |= (bytes[1] ^ XORMask) & 0xff;

            //long shift (divide by 8)
            tempExpo >>= 3;

            //Check if bit 7 is set then it's a negative value
            if (((byte)(bytes[0] ^ XORMask)).BitTest(7))
            {
                tempExpo -= 32;
            }

            //Check if bit 2 is set then it's a negative value
            if (((byte)(bytes[0] ^ XORMask)).BitTest(2))
            {
                tempVal -= 2048;
            }

            //Used to eliminate conversion error at limits
            if (tempVal != 0)
            {
                // Only three-digit mantissas (100..999 in magnitude) are taken; anything else
                // decodes as zero.
                if (Math.Abs(tempVal) < 100 || Math.Abs(tempVal) > 999)
                {
                    tempVal = 0;
                }
            }

            // Example: mantissa 123 and exponent 2 give 1.23 * 100 = 123.
            double tempValue = (tempVal / 100.0) * Math.Pow(10, tempExpo);

            // Zero passes through unchanged, since Math.Sign(0) is 0.
            if (Math.Abs(tempValue) < 0.0000000000000001)
            {
                tempValue = Math.Sign(tempValue) * 0.0000000000000001;
            }

            if (Math.Abs(tempValue) > 9990000000000000)
            {
                tempValue = Math.Sign(tempValue) * 9990000000000000;
            }

            AssignValue(tempValue, false);
        }

        /// <summary>
        /// A method to translate set calibration offset into a byte array.
        /// </summary>
        protected override void TranslateToBytes()
        {
            var tempValue = Value.Round(3);

            if (Math.Abs(tempValue) < 0.0000000000000001)
            {
                tempValue = Math.Sign(tempValue) * 0.0000000000000001;
            }
            else if (Math.Abs(tempValue) > 9990000000000000)
            {
                tempValue = Math.Sign(tempValue) * 9990000000000000;
            }

            // Negative mantissas and exponents are packed as two's complement through the masks
            // below, matching the decoder's sign handling.
            int intValue1 = (int)Math.Round(100f * tempValue.GetMantissa());
            int intValue2 = tempValue.GetExponent() << 3;

            var tempBytes = new byte[2];

            tempBytes[0] = (byte)(((((intValue2 & 248) | ((intValue1 >> 8) & 0x7)) ^ XORMask) & 255));
            tempBytes[1] = (byte)(((intValue1 & 255) ^ XORMask));

            ConfigBytes = tempBytes;
        }
    }
}
