using System;
using MTCommon;

namespace VelleNix.Channels
{
    /// <summary>
    /// A mathematical model of a shock channel with spectral intensity.
    /// </summary>
    internal class SpectralIntensityShockChannel : UnsignedShockChannel
    {
        internal SpectralIntensityShockChannel(int length, Endianness endianness, string description)
            : base(length, endianness, null, description)
        {
            // The encoding is unsigned, so both ranges start at zero and keep their maximum.
            AbsoluteRange = new Range(0, AbsoluteRange.Maximum);
            SensorRange = new Range(0, SensorRange.Maximum);
        }

        internal override double TranslateBytesToReading(byte[] buffer, int index)
        {
            double gs = 0;
            for (int i = 0; i < Length; i++)
            {
                // Big-endian unsigned value of Length bytes. For example, 16384 reads 1 /
                // ReferenceValue.
                gs += Math.Pow(256, Length - i - 1) * buffer[index + i];
            }
            return (gs / 16384) / ReferenceValue;
        }

        internal override byte[] TranslateReadingToBytes(byte[] buffer, double reading, int index)
        {
            // Inverse of the read scale, 16384 and ReferenceValue, rounded to a whole count.
            // Negative input stores 0, and anything above 2^32 - 1 saturates. In between,
            // including the top-bit branch, the stored value equals that count.
            double tempGs = Math.Round(reading * ReferenceValue * 16384);
            uint gsInt;
            byte buff;

            if (tempGs < 0)
            {
                gsInt = 0;
            }
            else if (tempGs <= (Math.Pow(2, 31) - 1))
            {
                gsInt = (uint)tempGs;
            }
            else if (tempGs <= (Math.Pow(2, 32) - 1))
            {
                gsInt = (uint)(0x80000000u | (uint)(tempGs - (Math.Pow(2, 31) - 1) - 1));
            }
            else
            {
                gsInt = UInt32.MaxValue;
            }
            buff = 0;
            // Bytes go out most significant first. With Length below 4, only the low Length bytes
            // are written, as the read takes them.
            for (int i = 0; i < Length; i++)
            {
                switch (i + 4 - Length)
                {
                    case 0:
                        buff = (byte)(gsInt >> 24);
                        break;
                    case 1:
                        buff = (byte)(gsInt >> 16);
                        break;
                    case 2:
                        buff = (byte)(gsInt >> 8);
                        break;
                    case 3:
                        buff = (byte)(gsInt);
                        break;
                }
                buffer[index + i] = buff;
            }
            return buffer;
        }
    }
}
