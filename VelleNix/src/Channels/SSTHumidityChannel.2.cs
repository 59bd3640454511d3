/*
 * Converts a two-byte little-endian humidity value, held in tenths of a percent, to %RH and back.
 */
using System;
using VelleNix.Properties;
using VelleNix.Units;
using MTCommon;

namespace VelleNix.Channels
{
    internal class SSTHumidityChannel : Channel
    {
        internal SSTHumidityChannel() : base(Endianness.LittleEndian, new CalCalcTwoPoint(), "Humidity")
        {
            Length = 2;
            SensorUnit = HumidityRH.Instance;
            DisplayUnit = HumidityRH.Instance;
            SensorRange = AbsoluteRange = new Range(0, 95);
            Resolution = 0.08;
        }

        internal override double TranslateBytesToReading(byte[] bytes, int index)
        {
            // The two bytes are combined and divided by 10.0, so a combined count of 455 reads as
            // 45.5 %RH.
            return ((bytes[index + 1] << constants.byteShift) + bytes[index]) / 10.0;
        }

        internal override byte[] TranslateReadingToBytes(byte[] bytes, double reading, int index)
        {
            // Convert.ToInt32 rounds to the nearest integer, with ties going to even, so 45.56 %RH
            // becomes 456. The value is not clamped before the bytes are written.
            int value = Convert.ToInt32(reading * 10.0);

            bytes[index + 1] = (byte)(value >> constants.byteShift);
            bytes[index] = (byte)value;
            return bytes;
        }
    }
}
