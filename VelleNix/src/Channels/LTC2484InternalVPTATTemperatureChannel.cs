/*
 * Converts a two-byte little-endian count to degrees Celsius and back, at 78.125/4096/1.4 degrees
 * per count, minus 273.
 */
using VelleNix.Properties;
using VelleNix.Units;
using System;
using VelleNix.Helpers;

namespace VelleNix.Channels
{
    class LTC2484InternalVPTATTemperatureChannel : Channel
    {
        internal const string DefaultChannelName = "Temperature";

        internal LTC2484InternalVPTATTemperatureChannel(string channelName = "Temperature")
            : base(VelleNix.Endianness.LittleEndian, new CalCalcTwoPoint(), channelName)
        {
            Length = 2;
            SensorUnit = TemperatureC.Instance;
            ReferenceValue = 2.5;
            SensorRange = AbsoluteRange = new Range(-60, 200);
            Resolution = 0.01;
            DisplayUnit = TemperatureC.Instance;
        }

        internal override double TranslateBytesToReading(byte[] bytes, int offset)
        {
            // For example, count 20000 gives about 272.48, minus 273, which is about -0.52 °C.
            return ((BitConverter.ToUInt16(bytes, offset) * 78.125) / 4096 / 1.4) - 273;
        }
        internal override byte[] TranslateReadingToBytes(byte[] bytes, double reading, int offset)
        {
            // Readings are first clamped to -128 to 127 °C, which is narrower than SensorRange.
            if (reading > 127)
            {
                reading = 127;
            }
            if (reading < -128)
            {
                reading = -128;
            }

            // For example, 25 °C gives about 21873.3 before the fractional part is dropped. The
            // low byte is written first.
            reading = (reading + 273) * 1.4 * 4096 / 78.125;

            bytes[offset] = (byte)reading;
            bytes[offset + 1] = (byte)((int)reading >> 8);

            return bytes;
        }
    }
}
