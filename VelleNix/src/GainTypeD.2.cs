using System;

using MTCommon.Extensions;

namespace VelleNix
{
    /// <summary>
    /// Class representing a the parameters that can be set on a device.
    /// </summary>
    internal class GainTypeD
        : CalibrationParameter
    {
        internal GainTypeD(int location, Endianness endianness)
            : base(location, 2, endianness, 1.0)
        {
        }

        #region Methods

        /// <summary>
        /// Translates the given byte array into a Calibration value.
        /// </summary>
        protected override void TranslateToParameter(byte[] b)
        {
            var bytes = new byte[2];
            Array.Copy(b, 0, bytes, 0, 1);
            // Only the first byte comes from b; the second is read straight from the parent's
            // configuration bytes.
            Array.Copy(Parent.ConfigurationBytes, Location + 1, bytes, 1, 1);

            // Builds a signed 12-bit value from the first byte and the high nibble of the second.
            // For example, 0x1F, 0x40 gives 0x1F4, which is 500 and decodes as 1.05.
            int x = bytes[0] << 8 | bytes[1] & 0xF0;
            x >>= 4;
            // Bit 7 of the first byte is the sign bit of the 12-bit value, so subtracting 4096
            // makes it negative.
            if (bytes[0].BitTest(7))
            {
                x -= 4096;
            }

            var newValue = 1.0 + x / 10000.0;
            if(newValue < .8)
            {
                newValue = .8;
            }
            if(newValue > 1.2)
            {
                newValue = 1.2;
            }
            AssignValue(newValue, false);
        }

        /// <summary>
        /// Translates the current parameter Value to the device's binary (byte[]) representation.
        /// </summary>
        protected override void TranslateToBytes()
        {
            var value = Math.Round(Value, 4);
            if(value < .8)
            {
                value = .8;
            }
            if(value > 1.2)
            {
                value = 1.2;
            }

            // The range of ±0.2 maps to ±2000, which fits in 12 signed bits. For example, 1.05
            // gives 500 << 4, which is 0x1F40.
            var int10K = ((int)((value - 1.0) * 10000)) << 4;
            var bytesOut = new[]
            {
                (byte)(int10K >> 8),
                (byte)((int10K & 0xF0 | Parent.ConfigurationBytes[Location + 1] & 0x0F))
            };


            CopyToConfig(bytesOut, 0, 1);
            // The second byte is written directly at Location + 1, because CopyToConfig writes
            // only the first.
            Array.Copy(bytesOut, 1, Parent.ConfigurationBytes, Location + 1, 1);
        }
        #endregion
    }
}
