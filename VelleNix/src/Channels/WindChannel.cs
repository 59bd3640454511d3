/*
 * Maps a two-byte little-endian wind speed, counted in hundredths of a meter per second, to and
 * from a reading; raw values above 65500 read as zero.
 */
using System;
using VelleNix.Properties;
using MTCommon;
using MTCommon.Extensions;
using VelleNix.Units;

namespace VelleNix.Channels
{
    internal class WindChannel : Channel
    {
        internal WindChannel() : base(Endianness.LittleEndian, new CalCalcTwoPoint(), DeviceComm.Properties.ResourcesComm.WindChannel)
        {
            Length = 2;
            SensorUnit = DisplayUnit = MetersPerSecond.Instance;
            ReferenceRange = 650;
            ReferenceValue = 1;
            AbsoluteRange = new Range(0, ReferenceRange - 1);
            SensorRange = new Range(0, 80);
            Resolution = 0.01;
        }

        internal override double TranslateBytesToReading(byte[] bytes, int start)
        {
            // The low byte comes first, so the bytes 0x10, 0x27 give 10000, which reads as 100.00.
            double reading = (bytes[start + 1] << 8) + bytes[start];

            // If reading is 65535, then error, else convert
            reading = reading > 65500 ? 0 : (reading * 0.01);

            return reading;
        }

        internal override byte[] TranslateReadingToBytes(byte[] bytes, double reading, int start)
        {
            // Converts back to hundredths. The int cast below truncates, so 12.345 stores 1234.
            reading *= 100;

            if (reading < 0)
            {
                reading = 0;
            }
            else if (reading > 65500)
            {
                reading = 65500;
            }
            // Copies Length (2) bytes of the clamped count into the buffer at start.
            Array.Copy(((int)reading).ToByteArray(2), 0, bytes, start, Length);

            return bytes;
        }
    }
}
