/*
 * Converts a signed one- or two-byte calibration offset into a scaled value and back, using a
 * range code and sensitivity fixed at construction. Both directions clamp twice: first the raw
 * count to ±otherLimit, then the scaled value to ±LowerLimit. CalculateADXLLimits sets both limits
 * from the current range and byte length. TranslateToParameter computes these limits before
 * decoding, and TranslateToBytes reuses whatever values they hold, so a decode must run before an
 * encode for the clamps to hold range-specific values.
 */
using System;
using System.Linq;
using VelleNix.Configuration;
using VelleNix.Ports;
using MTCommon.Extensions;
using VelleNix.Properties;

namespace VelleNix
{
    /// <summary>
    /// Attributes and methods for Offset ADXL205 shock 
    /// </summary>
    internal class OffsetADXLShock : CalibrationParameter
    {
        /// <summary>
        /// Range code that picks the limit set in CalculateADXLLimits and the rounding precision on
        /// decode; only 0, 1, 2, 3, 4, 7, 9 and 10 are accepted, and any other value throws
        /// NotSupportedException.
        /// </summary>
        private int range;
        /// <summary>
        /// Divides the scaled count when decoding and multiplies the value when encoding, applied
        /// together with the 2^16 scale.
        /// </summary>
        private double sensitivity;
        /// <summary>
        /// Largest magnitude the scaled value may take; a value beyond it keeps its sign and is cut
        /// to this magnitude.
        /// </summary>
        private double LowerLimit;
        /// <summary>
        /// Bound on the raw count: raw values are kept within -otherLimit to otherLimit - 1.
        /// </summary>
        private int otherLimit;

        internal OffsetADXLShock(int length, Endianness endian, int ADXLRange, double ADXLSensitivity) : base(length, endian, 0.0)
        {
            this.range = ADXLRange;
            this.sensitivity = ADXLSensitivity;
        }

        protected override void TranslateToParameter(byte[] Bytes)
        {
            int raw;
            double tmpValue = 0.0;
            int multiply = 1;

            CalculateADXLLimits();


            // A single byte is sign-extended by subtracting 256 when bit 7 is set, so 0xF0 becomes
            // -16. It is then multiplied by 16 so the count is on the same scale as a two-byte
            // value.
            if (this.Length == 1)
            {
                raw = Bytes[0];
                if (Bytes[0].BitTest(7))
                    raw -= 256;
                multiply = 16;                  //Since assuming 12bit conversion strip off the top 4 bits. 
            }
            else
            {
                // Reverses the caller's array in place so that Bytes[0] is the high byte.
                if (this.Endian == Endianness.LittleEndian)
                    Array.Reverse(Bytes);

                raw = (Bytes[0] << 8) | Bytes[1];
                // Two's complement over 16 bits, for example 0xFF 0xF0 gives 65520 - 65536 = -16.
                if (Bytes[0].BitTest(7))
                    raw -= 65536;
            }
            
            // Range 0 with two bytes gives an otherLimit of 2048, so raw stays within -2048 to
            // 2047; with one byte the window is -128 to 127.
            if (raw > (otherLimit - 1))
                raw = (otherLimit - 1);
            else if (raw < -otherLimit)
                raw = -otherLimit;

            // For example, a one-byte raw value of -16 gives -16 * 16 / 65536 = -0.00390625, which
            // is then divided by sensitivity.
            tmpValue = (raw * multiply) / 65536.0 / sensitivity;  //65536 = 2^16
            
            if (Math.Abs(tmpValue) > LowerLimit)
                tmpValue =  Math.Sign(tmpValue) * LowerLimit;

            // Ranges 2 and 4 keep three decimals and the other accepted ranges keep two.
            switch (range)
            {
                case 0:
                case 1:
                case 3:
                case 7:
                case 9:
                case 10:
                    tmpValue = Math.Round(tmpValue, 2);
                    break;

                case 2:
                case 4:
                    tmpValue = Math.Round(tmpValue, 3);
                    break;

                default:
                    throw new NotSupportedException(ExceptionsRes.RangeNotSupported);
            }


            this.AssignValue(tmpValue);
        }

        // Here we calculate the ADXL Limits for the calibration procedure.
        protected void CalculateADXLLimits()
        {

            // otherLimit is half of 2^8 for one byte or half of 2^12 for two bytes, times a
            // per-range factor; for example, range 7 with two bytes gives 2048 * 1.5 = 3072.
            switch (range)
            {
                case 0:     //2g8a12bit
                    LowerLimit = 4.0;   //- translates 2048

                    if (Length == 1)
                        otherLimit = (int)(((1 << 8) / 2) * 1.0);  //128
                    else
                        otherLimit = (int)(((1 << 12) / 2) * 1.0);

                    break;
                case 1:     //4g8a12bit
                    LowerLimit = 8.0;  //translates to 2048
                    if (Length == 1) 
                        otherLimit = (int)(((1 << 8) / 2) * 1.0);  //128
                    else
                        otherLimit = (int)(((1 << 12) / 2) * 1.0);

                    break;

                case 2:     //3g10a12bit
                    // Ranges 2 and 4 have no one-byte form and throw when Length is 1.
                    if (Length == 1)
                        throw new NotSupportedException(ExceptionsRes.RangeNotSupported);
                    LowerLimit = 3.0;
                    otherLimit = (int)(((1 << 12) / 2) * 5.0); //10240
                    break;

                case 3:      //6g8a12bit
                    LowerLimit = 2.0;

                    if (Length == 1)
                        otherLimit = (int)(((1 << 8) / 2) * 1.0);  //128
                    else
                        otherLimit = (int)(((1 << 12) / 2) * 1.0);

                    break;

                case 4:      //5g10a12bit
                    if (Length == 1)
                        throw new NotSupportedException(ExceptionsRes.RangeNotSupported);
                    LowerLimit = 1.5;

                    otherLimit = (int)(((1 << 12) / 2) * 3); //6144
                    break;
                case 7:      //6g8a12bit
                    LowerLimit = 6.0;

                    if (Length == 1) 
                        otherLimit = (int)(((1 << 8) / 2) * 1.5);  //192
                    else
                        otherLimit = (int)(((1 << 12) / 2) * 1.5);

                    break;

                case 9:                 //12g8a12Bit
                    LowerLimit = 12.0;

                    if (Length == 1) 
                        otherLimit = (int)(((1 << 8) / 2) * 1.5);  //192
                    else
                        otherLimit = (int)(((1 << 12) / 2) * 1.5);

                    break;

                case 10:        //16g8a12Bit
                    LowerLimit = 16.0;
                    if (Length == 1)
                        otherLimit = (int)(((1 << 8) / 2) * 1.0);  //128
                    else
                        otherLimit = (int)(((1 << 12) / 2) * 1.0);

                    break;

                default:
                    throw new NotSupportedException(ExceptionsRes.RangeNotSupported);


            }
        }
        /// <summary>
        /// Assign the calibration parameter value (signed an integer to offset value)
        /// </summary>
        protected override void TranslateToBytes()
        {
            // LowerLimit and otherLimit are read here as CalculateADXLLimits last set them.
            double tmpvalue = Value;
            byte[] tempBytes = new byte[Length];
            int raw = 0;
            int divide = 1;

            if (Length == 1)            //We're strip off top 4 bits
                divide = 16;

            // The value is clamped, then scaled by 2^16 and sensitivity, rounded, and for one byte
            // divided by 16. Integer division truncates toward zero, so a product of 250 gives 15
            // and -250 gives -15.
            if (Math.Abs(tmpvalue) > LowerLimit)
                tmpvalue =  Math.Sign(tmpvalue) * LowerLimit;
            // Round and convert
            raw =  ((int)Math.Round(((double)(1 << 16)) * tmpvalue * sensitivity))/divide;

            if (raw > (otherLimit-1))
                raw = (otherLimit-1);
            else if (raw < -otherLimit)
                raw = -otherLimit;

            // The cast to byte keeps the low 8 bits, so -16 is stored as 0xF0, matching the sign
            // extension on decode.
            if (Length == 1)       //two's compliment for a single byte.....
                tempBytes[0] = (byte)(raw);
            else
            {
                // The high byte is written first and swapped for little-endian, mirroring the
                // decode path.
                tempBytes[0] = (byte)(raw >> 8);
                tempBytes[1] = (byte)raw;

                if (this.Endian == Endianness.LittleEndian)
                    Array.Reverse(tempBytes);
            }

            ConfigBytes = tempBytes;
        }
    }
}
