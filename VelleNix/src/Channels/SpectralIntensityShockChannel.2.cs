/*
 * Treats a shock channel as an unsigned big-endian integer of Length bytes, with both ranges
 * starting at 0. Reading divides that integer by 16384 and ReferenceValue. Writing floors the
 * reading, saturates it into a 32-bit unsigned value and stores its bytes from the top down.
 */
using System;

namespace VelleNix.Channels
{
    internal class SpectralIntensityShockChannel : UnsignedShockChannel
    {
        internal SpectralIntensityShockChannel(int length, Endianness endianness, string name) : base(length, endianness, null, name)
        {
            // Keeps the maxima set by the base constructor and sets both minimums to 0.
            AbsoluteRange = new MTCommon.Range(0, AbsoluteRange.Maximum);
            SensorRange = new MTCommon.Range(0, SensorRange.Maximum);
        }

        internal override double TranslateBytesToReading(byte[] buffer, int offset)
        {
            double val = 0;
            for (int i = 0; i < Length; i++)
            {
                // Accumulates the bytes big-endian, so bytes 0x01 0x00 with Length 2 give 256,
                // which reads as 256 / 16384 = 0.015625 when ReferenceValue is 1.
                val += (Math.Pow(256, Length - i - 1)) * buffer[offset + i];
            }
            return (val / 16384.0) / ReferenceValue;
        }

        internal override byte[] TranslateReadingToBytes(byte[] buffer, double reading, int offset)
        {
            double valueToWriteMax = Math.Floor(reading);
            uint valueUnsigned = 0;
            // Negative values store 0, values up to UInt32.MaxValue store their integer, and
            // larger ones saturate at UInt32.MaxValue.
            if (valueToWriteMax < 0) valueUnsigned = 0; //if less that 0, it is saved as 0
            else if (valueToWriteMax <= (double)Int32.MaxValue) valueUnsigned = (uint)valueToWriteMax;
            else if (valueToWriteMax <= (double)UInt32.MaxValue) valueUnsigned = (uint)(0xFFFFFFFF80000000UL | (uint)(valueToWriteMax - Int32.MaxValue - 1));
            else valueUnsigned = UInt32.MaxValue;
            byte tempByte = 0;
            // Byte i takes bits 31-8i down to 24-8i, so with Length 2 the top 16 bits are written.
            // For Length above 4, the extra bytes repeat the last tempByte.
            for (int i = 0; i < Length; i++)
            {
                switch (i)
                {
                    case 0:
                        tempByte = (byte)(valueUnsigned >> (3 * 8));
                        break;
                    case 1:
                        tempByte = (byte)(valueUnsigned >> (2 * 8));
                        break;
                    case 2:
                        tempByte = (byte)(valueUnsigned >> (1 * 8));
                        break;
                    case 3:
                        tempByte = (byte)(valueUnsigned >> (0 * 8));
                        break;
                }
                buffer[offset + i] = tempByte;
            }
            return buffer;
        }
    }
}
