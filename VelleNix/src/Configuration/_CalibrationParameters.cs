/*
 * Converts calibration gain values between raw configuration bytes and a double, one class per
 * byte layout. Each class decodes in TranslateToParameter and hands the result to AssignValue, and
 * re-encodes Value in TranslateToBytes. A, C and E rebuild ConfigBytes in full, while B shares its
 * second byte with a neighbouring field in Parent.ConfigurationBytes. Every decoder and encoder
 * clamps to a fixed range, so out-of-range bytes or values are pulled back in rather than
 * rejected.
 */
using MTCommon.Extensions;
using System;
using System.Linq;
using MTCommon;

namespace VelleNix.Configuration
{
    /// <summary>
    /// Sign-and-magnitude 15-bit gain in ten-thousandths, clamped to ±2.
    /// </summary>
    internal class GainTypeA : CalibrationParameter
    {
        protected override void TranslateToParameter(byte[] b)
        {
            // Bit 7 of byte 0 is the sign and the other 15 bits are the magnitude, e.g. 0x83 0xE8
            // gives 1000 with the sign set, so -0.1.
            int val = ((b[0] & 0x7F) << 8) | (b[1] & 0xFF);
            if (b[0].BitTest(7))
                val = -val;
            double d = val / 10000.0;

            if (Math.Abs(d) > 2)
                d = Math.Sign(d) * 2;

            // A stored zero decodes as unity gain, so a blank field never yields a gain of zero.
            if (d == 0)
                d = 1;

            AssignValue(d, false);
        }

        protected override void TranslateToBytes()
        {
            double d = Math.Round(Value, 4);
            if (Math.Abs(d) > 2)
                d = Math.Sign(d) * 2;
            
            // Magnitude only, the sign goes into bit 7 below; e.g. 1.5 gives 15000 = 0x3A98, so
            // bytes 0x3A 0x98.
            int val = (int)Math.Round(Math.Abs(10000L * d));
            byte[] ret = new byte[2];
            ret[0] = (byte)((val >> 8) & 0x7F);
            ret[1] = (byte)(val);
            if( d < 0)
                ret[0] |= 0x80;
            ConfigBytes = ret;
        }
    }

    /// <summary>
    /// Sign plus an 11-bit magnitude in thousandths, packed into byte 0 and the high nibble of byte
    /// 1. The low nibble of byte 1 belongs to another field and is kept.
    /// </summary>
    internal class GainTypeB : CalibrationParameter
    {
        protected override void TranslateToParameter(byte[] b)
        {
            // Byte 1 is read from and written to Parent.ConfigurationBytes, so without a parent
            // nothing is decoded and Value keeps its old content.
            if (Parent is null)
                return;

            // Drops the lsb of byte 1.
            byte[] d = new byte[2];
            Array.Copy(b, 0, d, 0, 1);
            Array.Copy(Parent.ConfigurationBytes, Location + 1, d, 1, 1);

            // 3 places of accuracy.
            int val = ((d[0] & 0x7F) << 8) | (d[1] & 0xF0);

            // Shift them back to where they belong.
            val >>= 4;
            // Negative is the 7th bit from byte 0 and 0 as byte 1. So you shouldn't have to invert either.
            // (first bit is the sign, rest are the 11-bits of the val)
            if (d[0].BitTest(7))
                val = -val;
            // The magnitude tops out at 2047, so 2.047 before the clamp to ±2.
            double gain = val / 1000.0;
            if (Math.Abs(gain) > 2)
                gain = Math.Sign(gain) * 2;

            AssignValue(gain, false);
        }

        protected override void TranslateToBytes()
        {
            if (Parent is null)
                return;
            
            double d = Math.Round(Value, 3);
            if (Math.Abs(d) > 2)
                d = Math.Sign(d) * 2;

            // Example: 1.25 gives 1250, shifted to 20000 = 0x4E20, so byte 0 is 0x4E and byte 1 is
            // 0x20 plus the kept low nibble.
            int val = (int)(Math.Abs((1000 * d)));
            // Shift the value over by 4 bits; the low 4 bits of byte 1 are kept from the configuration.
            val <<= 4;
            byte[] v = new byte[2];
            v[0] = (byte)((val >> 8) & 0x7F);
            v[1] = (byte)((val & 0xF0) | (Parent.ConfigurationBytes[Location+1] & 0xF));
            if (d < 0)
                v[0] |= 0x80;

            // Only the first byte goes through CopyToConfig; the shared second byte is written
            // straight into the parent's buffer at Location + 1.
            CopyToConfig(v, 0, 1);
            Array.Copy(v, 1, Parent.ConfigurationBytes, Location + 1, 1);
        }
    }

    /// <summary>
    /// 16-bit two's-complement offset from unity in hundred-thousandths, each byte XORed with
    /// XORMask, clamped to 0.7–1.3.
    /// </summary>
    internal class GainTypeC : CalibrationParameter
    {
        byte xorMask;
        protected byte XORMask
        {
            get { return xorMask; }
            set { xorMask = value; }
        }

        internal GainTypeC(Int32 location, Endianness endian)
            : base(location, endian, 1)
        {
            // A zero mask leaves the bytes as stored; the setter is protected, so a subclass can
            // choose another mask.
            XORMask = 0;
        }

        protected override void TranslateToParameter(byte[] b)
        {
            // Example with mask 0: 0xFC 0x18 is 64536, which the sign test turns into -1000, so
            // the gain is 0.99.
            int val = (b[0] ^ XORMask) << 8 | (b[1] ^ XORMask);          
            if (((byte)(b[0] ^ XORMask)).BitTest(7))
                val = val - 65536;
            double d = (1 + (val / 100000.0));
            if (d < 0.7)
                d = 0.7;
            if (d > 1.3)
                d = 1.3;

            AssignValue(d, false);
        }

        protected override void TranslateToBytes()
        {
            double d = Math.Round(Value, 5);
            if (d < 0.7)
                d = 0.7;
            else if (d > 1.3)
                d = 1.3;

            // The clamp keeps this within ±30000, so it always fits the signed 16 bits; 0.99 gives
            // -1000, bytes 0xFC 0x18 before the mask.
            d = Math.Round(100000.0 * (d - 1.0));
            byte[] v = new byte[2];
            int val = (int)Math.Round(d);
            v[0] = (byte)((val >> 8) & 0xFF ^ XORMask);
            v[1] = (byte)((val) & 0xFF ^ XORMask);
            ConfigBytes = v;
        }
    }

    /// <summary>
    /// One signed byte holding the offset from unity in thousandths, clamped to 0.875–1.125 (±125).
    /// </summary>
    internal class GainTypeE : CalibrationParameter
    {
        protected override void TranslateToParameter(byte[] b)
        {
            double val = b[0];
            if (b[0].BitTest(7))
                val -= 256;
            val = (1 + (val / 1000.0));
            
            
            // Gain Responsibility values
            if (val < 0.875)
                val = 0.875;
            else if (val > 1.125)
                val = 1.125;

            AssignValue(val, false);
        }

        protected override void TranslateToBytes()
        {
            double d = Math.Round(Value, 3);

            // Gain Responsibility values
            if (d < 0.875)
                d = 0.875;
            else if (d > 1.125)
                d = 1.125;

            // -125 to 125 fits a signed byte; e.g. 0.99 gives -10, which the byte cast wraps to
            // 0xF6, and the decoder reads back as -10.
            int val = (int)Math.Round(1000.0 * (d - 1.0));
            byte[] v = new byte[1];
            v[0] = (byte)(val);
            ConfigBytes = v;
        }
    }
}
