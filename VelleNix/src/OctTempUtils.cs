using System;
using System.Linq;

using MTCommon.Extensions;
using MTCommon;

namespace VelleNix
{
    internal class OffsetTempDallasC : CalibrationParameter
    {
        internal OffsetTempDallasC(int location, int length, Endianness endianness)
            : base(location, length, endianness, 0.0)
        {
        }

        // ONE BYTE INFO
        // SIGN  MANT
        // 1111  0000
        // SSSSMMMM

        //  TWO BYTE INFO
        // SIGN  MANT
        // 1111  0000    0000 0000
        // SSSSMMMM    MMMMMMMM0000

        protected override void TranslateToParameter(byte[] raw)
        {
            int mantissa;
            
            // One byte holds a signed count of half degrees, clamped to -8..7, so the range is
            // -4.0 to 3.5.
            if (Length == 1) // One byte (RTS000)
            {
                mantissa = raw[0];

                // Sign-extends the byte: 0xFE reads as -2, giving -1.0.
                if (raw[0].BitTest(7))
                    mantissa -= 256; // make sure to get the correct sign in the final value

                if (mantissa > 7)
                    mantissa = 7;
                else if (mantissa < -8)
                    mantissa = -8;

                AssignValue(mantissa / 2.0);
            }
            else // Two Byte (RTD2004..)
            {
                // Two bytes hold a signed 12-bit count of sixteenths in the top bits; the low four
                // bits are ignored.
                mantissa = (raw[0] << 8) | raw[1];

                if (raw[0].BitTest(7))
                    mantissa -= 65536; // make sure to get the correct sign in the final value
                
                // The clamp stops the raw word at 2032 (0x07F0), so with the 4-bit shift the range
                // is -8.0 to 7.9375.
                if (mantissa > 2032)                
                    mantissa = 2032;                
                else if (mantissa < -2048)                
                    mantissa = -2048;
                
                // Shifting right drops the filler nibble; 0x0180 is 384, which becomes 24 and
                // gives 1.5.
                mantissa = mantissa >> 4;
                AssignValue(mantissa / 16.0);
            }
        }

        protected override void TranslateToBytes()
        {
            var iMant = 0; // internal mantissa
            var bytes = new byte[this.Length];
            if (Length == 1) // One byte (RTS000)
            {
                // Only half-degree steps fit, so 1.3 rounds to 3 and is stored as 0x03, reading
                // back as 1.5.
                iMant = (int)Math.Round(2.0 * Value); // precision is +/- 0.5 

                if (iMant > 7)
                    iMant = 7;
                else if (iMant < -8)
                    iMant = -8;

                bytes[0] = (byte)iMant;
            }
            else // Two Byte (RTD2004...)
            {
                // Shifting left puts the sixteenths count above the filler nibble; 1.5 gives 24,
                // stored as 0x0180.
                iMant = (int)Math.Round(16.0 * Value) << 4;

                if (iMant > 2032)
                    iMant = 2032;
                else if (iMant < -2048)
                    iMant = -2048;

                bytes[0] = (byte)(iMant >> 8);
                bytes[1] = (byte)(iMant);
            }
                                                 
            ConfigBytes = bytes;    
        }

    }
    /// <summary>
    /// Offset Type A from MT220
    /// </summary>
    internal class OffsetTypeA : CalibrationParameter
    {
        internal OffsetTypeA(int location, Endianness endianness)
            : base(location, 2, endianness, 0.0)
        {
        }

        // CURRENT OFFSET
        // SIGN  MANT   FILLER    SIGN  EXPON
        // 1111 1111   1111 1111  1111 1111
        // SMMMMMMM    MMMMMMMMMMM EEEE
        protected override void TranslateToParameter(byte[] raw)
        {
            // Sign-magnitude layout: bit 7 of byte 0 is the mantissa sign, the next 10 bits the
            // magnitude, bit 4 of byte 1 the exponent sign and its low nibble the exponent.
            long mantissa = ((raw[0] & 0x7F) << 8) | ((uint)(raw[1] & 0xE0));
            int expon = (raw[1] & 0xF);

            mantissa >>= 5;
            if (raw[0].BitTest(7))
                mantissa = -mantissa;
            if (raw[1].BitTest(4))
                expon = -expon;

            // The mantissa is in hundredths: mantissa 150 with exponent 2 gives 1.5 * 100 = 150.
            double value = mantissa / 100.0 * Math.Pow(10, expon);
            // Magnitudes are held between 1e-15 and 9.99e15; an exact zero stays zero because
            // Math.Sign(0) is 0.
            if (Math.Abs(value) < 1e-15)
                value = Math.Sign(value) * 1e-15;
            if (Math.Abs(value) > 9.99e+015)
                value = Math.Sign(value) * 9.99e+015;

            AssignValue(value);
        }

        protected override void TranslateToBytes()
        {            
            double valueToSend = Value.Round(3);
            if (Math.Abs(valueToSend) < 1e-15)
                valueToSend = Math.Sign(valueToSend) * 1e-15;
            if (Math.Abs(valueToSend) > 9.99e+015)
                valueToSend = Math.Sign(valueToSend) * 9.99e+015;

            // The mantissa is scaled by 100 to match the divide by 100 on read, then shifted by 5
            // into its field in byte 1.
            var mantissa = (int)Math.Round(100 * valueToSend.GetMantissa());
            bool mantissaNegative = false;
            if (mantissa < 0)
                mantissaNegative = true;
            mantissa = Math.Abs(mantissa);
            mantissa <<= 5;

            var expon = valueToSend.GetExponent();
            var exponentNegative = false;
            if (expon < 0)
                exponentNegative = true;
            expon = Math.Abs(expon);

            var bytes = new byte[2];
            // Byte 0 takes the high mantissa bits and byte 1 the low three bits plus the exponent
            // nibble; sign bits are set afterwards.
            bytes[0] = (byte)((mantissa >> 8) & 0x7F);
            bytes[1] = (byte)((mantissa & 0xE0) + (expon & 0x0F));
            if (mantissaNegative)
                bytes[0] |= 0x80;
            if (exponentNegative)
                bytes[1] |= 0x10;

            ConfigBytes = bytes;
        }
    }
    /// <summary>
    /// Offet type C from the 220 and exactly the same, but using 0xFF XOR Mask 
    /// </summary>
    internal class OffsetTypeCxFF : OffsetTypeC
    {
        internal OffsetTypeCxFF(int location, Endianness endian) : base(location, endian)
        {
            // Same layout as type C, only with every byte XORed against 0xFF.
            XORMask = 0xFF;
        }
    }
    /// <summary>
    /// Used by RTx002's only
    /// </summary>
    internal class OffsetTypeD : CalibrationParameter
    {
        internal OffsetTypeD(int location, Endianness endianness)
            : base(location, 2, endianness, 0.0)
        {
        }

        /// <summary>
        /// Turns bytes from a calibration format into a double
        /// </summary>
        ///                  1 BYTE     2 BYTE
        /// LOTT LOTT OFFSET SIGN EXPON SIGN MANT
        /// oooo oooo 1111   1111 1111  1111 1111
        /// ssmm mmmm xxxx   MMse eeee  mmmm mmmm
        protected override void TranslateToParameter(byte[] raw)
        {
            // The low nibble of byte 0 is a two's-complement exponent (-8..7) and byte 1 a signed
            // mantissa in tenths.
            var expon = raw[0] & 0xf;
            var mantissa = raw[1] & 0xff;
            if (raw[0].BitTest(3))
                expon -= 16;
            if (raw[1].BitTest(7))
                mantissa -= 256;
            // A non-zero mantissa must have two digits (10..99); anything else reads as zero.
            if (mantissa != 0)
            {
                if (Math.Abs(mantissa) < 10 || Math.Abs(mantissa) > 99)
                    mantissa = 0;
            }
            // Mantissa 15 with exponent 1 gives 1.5 * 10 = 15.
            var value = mantissa / 10.0 * Math.Pow(10, expon);
            // Magnitudes are held between 1e-7 and 9.9e7; zero stays zero.
            if (Math.Abs(value) < 0.0000001) // lower limit 
                value = Math.Sign(value) * 0.0000001;
            if (Math.Abs(value) > 99000000) // upper limit
                value = Math.Sign(value) * 99000000;
            AssignValue(value);
        }

        /// <summary>
        /// Converts to a method of array of bytes calibration friendly format:
        /// </summary>
        //// LOTT LOTT OFFSET
        //// SIGN  EXPONENT  SIGN  MANTISSA
        //// oooo  oooo      1111  1111
        //// ssmm  mmmm      xxxx  MMse eeee
        protected override void TranslateToBytes()
        {
            var valueToSend = Value.Round(2);
            if (Math.Abs(valueToSend) < 0.0000001) // lower limit
                valueToSend = Math.Sign(valueToSend) * 0.0000001;
            if (Math.Abs(valueToSend) > 99000000) // upper limit
                valueToSend = Math.Sign(valueToSend) * 99000000;

            var mantissa = (int)Math.Round(10 * valueToSend.GetMantissa());
            int expon = valueToSend.GetExponent();

            var bytes = new byte[2];
            // Keeps the upper nibble of the byte read from the device and replaces only the
            // exponent nibble, so ConfigBytes must already hold that data.
            bytes[0] = (byte)((ConfigBytes[0] & 0xF0) | ((byte)(expon & 0xF)));
            bytes[1] = (byte)mantissa;
            ConfigBytes = bytes;
        }
    }
}
