/*
 * Converts a two-byte little-endian CO2 count to ppm and back by multiplying or dividing by a
 * divisor. The constructor picks the divisor, resolution and range from a range code in bits 8 to
 * 15 of channelInfo, and both translation methods depend on that choice.
 */
using System;
using VelleNix.Properties;
using VelleNix.Units;
using MTCommon;

namespace VelleNix.Channels
{
    internal class SSTCO2Channel : Channel
    {
        /// <summary>
        /// Scale between the raw count and ppm. It is set once in the constructor to 1 or 10.
        /// </summary>
        private readonly int _divisor;

        internal SSTCO2Channel(bool is25V, int channelInfo) : base(Endianness.LittleEndian, new CalCalcTwoPoint(), channelInfo, "CO\u2082")
        {
            Length = 2;
            SensorUnit = PPM.Instance;
            DisplayUnit = PPM.Instance;
            // The range code is the second byte of channelInfo, so a channelInfo of 0x0200 selects
            // case 2.
            int range = (channelInfo >> 8) & 255;
            switch (range)
            {
                case 1:
                    Resolution = 10;
                    _divisor = 10;
                    SensorRange = AbsoluteRange = new Range(0, 50000);
                    break;

                case 2:
                    Resolution = 1;
                    _divisor = 1;
                    SensorRange = AbsoluteRange = new Range(0, 20000);
                    break;

                default:
                    Resolution = 10;
                    // For any code other than 1 or 2, is25V decides the divisor: 10 when it is
                    // true and 1 when it is false.
                    _divisor = (is25V ? 10 : 1);
                    SensorRange = AbsoluteRange = new Range(0, 200000);
                    break;
            }
        }

        internal override double TranslateBytesToReading(byte[] bytes, int index)
        {
            // The byte at index + 1 is shifted by constants.byteShift and added to the byte at
            // index, and the sum is multiplied by the divisor. With a divisor of 10, a count of
            // 500 reads as 5000 ppm.
            return ((bytes[index + 1] << constants.byteShift) + bytes[index]) * _divisor;
        }

        internal override byte[] TranslateReadingToBytes(byte[] bytes, double reading, int index)
        {
            int value = Convert.ToInt32(reading);
            // Integer division drops the remainder, so with a divisor of 10 a reading of 4567 is
            // stored as 456 and reads back as 4560.
            value /= _divisor;

            bytes[index + 1] = (byte)(value >> constants.byteShift);
            bytes[index] = (byte)value;
            return bytes;
        }
    }
}
