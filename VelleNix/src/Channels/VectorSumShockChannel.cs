/*
 * Reads a vector-sum shock magnitude using the parent's range constants, but as plain unsigned
 * codes with no 32768 offset. Both ranges are clipped to start at 0. No calibrator is passed to
 * the base. The two overrides here handle byte order themselves and ignore the stored Endianness.
 */
using System;
using MTCommon;
using VelleNix.Units;

namespace VelleNix.Channels
{
    /// <summary>
    /// Class VectorSumShockChannel.
    /// Implements the <see cref="VelleNix.Channels.UnsignedShockChannel" />
    /// </summary>
    /// <seealso cref="VelleNix.Channels.UnsignedShockChannel" />
    internal class VectorSumShockChannel : UnsignedShockChannel
    {
        #region Constructor

        internal VectorSumShockChannel(int channelRange, Endianness endianness, string name)
           : base(channelRange, endianness, null, name)
        {
            // Only the maximum is kept, because a magnitude cannot be negative.
            AbsoluteRange = new Range(0, AbsoluteRange.Maximum);
            SensorRange = new Range(0, SensorRange.Maximum);
        }
        #endregion // Constructor

        #region Method Overrides
        internal override double TranslateBytesToReading(byte[] bytes, int startIndex)
        {
            // The first byte is always the high byte. Example, range 0: bytes 0x10 0x00 give 4096
            // / 65536 = 0.0625, and 0.0625 / 0.0076 is about 8.22 g.
            return (((bytes[startIndex] << 8) + bytes[startIndex + 1]) / 65536.0) / ReferenceValue;
        }

        internal override byte[] TranslateReadingToBytes(byte[] bytes, double value, int startIndex)
        {
            #region USHV
            int max = 65535;
            // There is no offset here, so a negative value clamps to code 0 and anything past full
            // scale clamps to 65535.
            int result = (int)Math.Round(value * ReferenceValue * 65536.0);

            if (result < 0)
                result = 0;
            else if (result > max)
                result = max;
            #endregion

            bytes[startIndex] = (byte)(result >> 8);
            bytes[startIndex + 1] = (byte)result;

            return bytes;
        }
        #endregion // Method Overrides
    }
}
