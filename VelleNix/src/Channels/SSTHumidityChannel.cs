/*
 * Two-byte little-endian relative-humidity channel whose raw value counts tenths of a percent.
 * Reading divides by 10 and writing multiplies by 10.
 */
using System;
using VelleNix.Units;
using MTCommon;

namespace VelleNix.Channels
{
    internal class SSTHumidityChannel : Channel
    {
        /// <summary>
        /// A single channel in an STDP device.
        /// </summary>
        internal SSTHumidityChannel() : base(Endianness.LittleEndian, new CalCalcTwoPoint(), 
            Strings.Humidity)
        {
            Length = 2;
            SensorUnit = HumidityRH.Instance;
            DisplayUnit = HumidityRH.Instance;
            var range = new Range(0, 95);
            SensorRange = range;
            AbsoluteRange = range;
            Resolution = 0.08;
        }

        internal override double TranslateBytesToReading(byte[] bytes, int index)
        {
            // For example, bytes 0x52, 0x03 give 0x0352 = 850, which reads as 85.0 %RH.
            return (((bytes[index + 1] << 8) + bytes[index])/10.0);
        }

        internal override byte[] TranslateReadingToBytes(byte[] bytes, double reading, int index)
        {
            // Rounds to the nearest tenth: 55.37 becomes 553.7, which becomes 554.
            var intreading = Convert.ToInt32(reading*10);

            bytes[index + 1] = (byte) (intreading >> 8);
            bytes[index] = (byte) intreading;

            return bytes;
        }
    }
}
