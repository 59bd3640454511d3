/*
 * Converts a two-byte little-endian temperature, stored in tenths of a degree plus an offset of
 * 1000, to Celsius and back.
 */
using System;
using VelleNix.Properties;
using VelleNix.Units;
using MTCommon;

namespace VelleNix.Channels
{
    internal class SSTTemperatureChannel : Channel
    {
        internal SSTTemperatureChannel() : base(Endianness.LittleEndian, new CalCalcTwoPoint(), "Temperature")
        {
            Length = 2;
            SensorUnit = TemperatureC.Instance;
            DisplayUnit = TemperatureC.Instance;
            SensorRange = AbsoluteRange = new Range(0, 55);
            Resolution = 0.08;
        }

        internal override double TranslateBytesToReading(byte[] bytes, int index)
        {
            // The offset of 1000 lets an unsigned count carry temperatures below zero. A count of
            // 1250 reads as 25.0 and a count of 900 reads as -10.0.
            return ((bytes[index + 1] << constants.byteShift) + bytes[index] - 1000) / 10.0;
        }

        internal override byte[] TranslateReadingToBytes(byte[] bytes, double reading, int index)
        {
            // Convert.ToInt32 rounds, so a reading of 25.04 becomes 1250.
            int value = Convert.ToInt32(reading * 10.0 + 1000);

            // Clamping makes out-of-range readings saturate at the two-byte limits instead of
            // wrapping. A reading of -150 gives -500, which is stored as 0.
            if (value < 0)
                value = 0;
            else if (value > 65535)
                value = 65535;

            bytes[index + 1] = (byte)(value >> constants.byteShift);
            bytes[index] = (byte)value;
            return bytes;
        }
    }
}
