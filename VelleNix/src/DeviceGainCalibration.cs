/*
 * Converts between raw calibration bytes and a gain value in four layouts. GainTypeA uses a 15-bit
 * sign-magnitude value scaled by 10000. GainTypeB uses an 11-bit sign-magnitude value scaled by
 * 1000, split across two bytes. GainTypeC uses a 16-bit two's complement offset from 1 scaled by
 * 100000, under an XOR mask. GainTypeE uses an 8-bit two's complement offset from 1 scaled by
 * 1000. Each class decodes, clamps and hands the value to AssignValue in TranslateToParameter, and
 * clamps, rounds and encodes Value in TranslateToBytes; GainTypeB works on the shared
 * Parent.ConfigurationBytes so that the low nibble of its second byte survives a write.
 */
using MTCommon;
using MTCommon.Extensions;
using System;

namespace VelleNix
{
    // 2-byte signed value in range of -2.0 - 2.0
    internal class GainTypeA : CalibrationParameter
    {
        /// <summary>
        /// Two bytes: bit 7 of b[0] is the sign, the rest of b[0] holds the high seven magnitude
        /// bits and b[1] the low eight.
        /// </summary>
        internal GainTypeA(int location, Endianness endianness)
            : base(location, 2, endianness, 1.0)
        {
        }

        protected override void TranslateToParameter(byte[] b)
        {
            // Sign-magnitude decode, for example 0x80 0x64 gives magnitude 100, negated to -100,
            // which reads as -0.01.
            int gain = ((b[0] & ~(1 << 7)) << 8) | (b[1] & 0xFF);

            if (b[0].BitTest(7))
            {
                gain *= -1;
            }

            double temp = gain / 10000.0;
            // Fifteen magnitude bits reach 3.2767, so anything beyond ±2 is clamped to ±2.
            if (Math.Abs(temp) > 2)
                temp = Math.Sign(temp) * 2.0;

            // A stored zero reads back as a gain of 1.0 rather than 0.
            if (temp == 0)
                temp = 1;

            AssignValue(temp, false);
        }

        protected override void TranslateToBytes()
        {
            double gain = Math.Round(Value, 4);
            if (Math.Abs(gain) > 2)
                gain = Math.Sign(gain) * 2.0;

            // Example: 1.5 gives 15000 = 0x3A98, stored as 0x3A 0x98, and -1.5 stores 0xBA 0x98.
            int calibration = (int)Math.Round(Math.Abs(10000.0 * gain));

            byte[] b = new byte[2];
            b[0] = (byte)((calibration >> 8) & ~(1 << 7));
            b[1] = (byte)(calibration);
            if (gain < 0)
            {
                b[0] = (byte)(b[0] | 0x80);
            }

            ConfigBytes = b;
        }
    }

    // 11-bit signed value in range of -2.0 - 2.0
    internal class GainTypeB : CalibrationParameter
    {
        internal GainTypeB(int location, Endianness endianness)
            : base(location, 2, endianness, 1.0)
        {
        }

        /// <summary>
        /// b supplies only the byte at Location, and the second byte comes from the parent's
        /// buffer; with no Parent nothing is assigned.
        /// </summary>
        protected override void TranslateToParameter(byte[] b)
        {
            if (Parent == null)
                return;

            byte[] cal = new byte[2];

            // MSB
            Array.Copy(b, 0, cal, 0, 1);

            // LSB
            Array.Copy(Parent.ConfigurationBytes, Location + 1, cal, 1, 1);

            // The low seven bits of the first byte and the upper nibble of the second are combined
            // and shifted right by four, leaving 11 bits; for example 0x5D 0xC0 is 24000, shifted
            // to 1500, which reads as 1.5.
            int gain = (((cal[0] & ~(1 << 7)) << 8) | (cal[1] & 0xF0));
            gain >>= 4;

            if (cal[0].BitTest(7))
            {
                gain *= -1;
            }

            double temp = gain / 1000.0;
            if (Math.Abs(temp) > 2)
                temp = Math.Sign(temp) * 2.0;

            AssignValue(temp, false);
        }

        protected override void TranslateToBytes()
        {
            if (Parent == null)
                return;

            double gain = Math.Round(Value, 3);
            if (Math.Abs(gain) > 2)
                gain = Math.Sign(gain) * 2.0;

            // Example: 1.5 gives 1500, shifted to 24000 = 0x5DC0, and the second byte keeps the
            // low nibble already in the parent's buffer.
            int calibration = (int)Math.Abs(1000.0 * gain);
            calibration <<= 4;

            byte[] b = new byte[2];
            b[0] = (byte)((calibration >> 8) & ~(1 << 7));
            b[1] = (byte)((calibration & 0xF0) | (Parent.ConfigurationBytes[Location + 1] & 0x0F));

            if (gain < 0)
            {
                b[0] = (byte)(b[0] | 0x80);
            }

            // The first byte goes through CopyToConfig and the second is written straight into the
            // parent's buffer at Location + 1, so both halves must stay in this order of layout.
            CopyToConfig(b, 0, 1);
            Array.Copy(b, 1, Parent.ConfigurationBytes, Location + 1, 1);
        }
    }

    // Signed 16-bit offset in range of 0.7 - 1.3
    internal class GainTypeC : CalibrationParameter
    {
        #region Private Members

        /// <summary>
        /// Each byte is XORed with this mask on both read and write; the constructor sets 0x00,
        /// which leaves bytes unchanged.
        /// </summary>
        private byte xorMask;

        #endregion Private Members

        #region Constructors

        internal GainTypeC(int location, Endianness endianness)
            : base(location, 2, endianness, 1.0)
        {
            XORMask = 0x00;
        }

        #endregion Constructors

        #region Protected Properties

        protected byte XORMask
        {
            get
            {
                return xorMask;
            }
            set
            {
                xorMask = value;
            }
        }

        #endregion Protected Properties

        #region Protected Methods

        protected override void TranslateToParameter(byte[] b)
        {
            // Two's complement decode: 0xEC 0x78 is 60536, and with bit 7 set, 65536 is subtracted
            // to give -5000, which reads as 0.95.
            int gain = ((b[0] ^ XORMask) << 8) | (b[1] ^ XORMask);

            if (((byte)(b[0] ^ XORMask)).BitTest(7))
                gain -= 65536;

            double finalGain = 1.0 + (gain / 100000.0);

            if (finalGain < 0.7)
                finalGain = 0.7;
            if (finalGain > 1.3)
                finalGain = 1.3;

            AssignValue(finalGain, false);
        }

        protected override void TranslateToBytes()
        {
            double gain = Math.Round(Value, 5);

            if (gain < 0.7)
                gain = 0.7;
            else if (gain > 1.3)
                gain = 1.3;

            gain = Math.Round((gain - 1.0) * 100000);

            byte[] b = new byte[2];

            // Example: 1.05 gives 5000 = 0x1388, stored as 0x13 0x88; the 0.7 to 1.3 clamp keeps
            // the offset within ±30000, which fits 16 bits.
            int cal = (int)Math.Round(gain);
            b[0] = (byte)(((cal >> 8) & 0xFF) ^ XORMask);
            b[1] = (byte)((cal & 0xFF) ^ XORMask);

            ConfigBytes = b;
        }

        #endregion Protected Methods
    }

    // Signed 8-bit value in range of 0.875 - 1.125
    internal class GainTypeE : CalibrationParameter
    {
        internal GainTypeE(int location, Endianness endianness)
            : base(location, 1, endianness, 1.0)
        {
        }

        #region Protected Methods

        protected override void TranslateToParameter(byte[] b)
        {
            // Signed byte: 0x9C is 156, and with bit 7 set it becomes -100, which reads as 0.9.
            double gain = b[0];
            if (b[0].BitTest(7))
                gain -= 256;

            gain = 1.0 + (gain / 1000.0);

            if (gain < 0.875)
                gain = 0.875;
            else if (gain > 1.125)
                gain = 1.125;

            AssignValue(gain, false);
        }

        protected override void TranslateToBytes()
        {
            double gain = Math.Round(Value, 3);

            if (gain < 0.875)
                gain = 0.875;
            else if (gain > 1.125)
                gain = 1.125;

            // The clamp limits this to ±125, inside a signed byte's range; for example 1.1 gives
            // 100 = 0x64 and 0.9 gives -100, stored as 0x9C.
            int cal = (int)Math.Round((gain - 1.0) * 1000);

            byte[] b = new byte[1];
            b[0] = (byte)cal;

            ConfigBytes = b;
        }

        #endregion Protected Methods
    }
}
