/*
 * Maps a 2-byte temperature, stored as unsigned tenths of a degree offset by 40, to and from
 * Celsius readings.
 */
using VelleNix.Configuration;
using VelleNix.Units;
using MTCommon;
using System;
using System.IO.Ports;
using Unit = VelleNix.Units.Unit;

namespace VelleNix.Channels
{
    public class MicroTempR4TemperatureChannel : Channel
    {
        internal MicroTempR4TemperatureChannel()
            : base(Endianness.LittleEndian, new CalCalcTwoPoint(), Strings.Device_IDBGTemperature)
        {
            Length = 2;
            SensorUnit = DisplayUnit = TemperatureC.Instance;
            AbsoluteRange = new Range(-40, 125);
            SensorRange = new Range(-40, 80);
            Resolution = 0.1;
        }

        internal override double TranslateBytesToReading(byte[] bytes, int i)
        {
            // The offset keeps the stored value unsigned: 650 reads as 65.0 - 40 = 25.0 °C, and 0
            // reads as -40.
            return BitConverter.ToUInt16(bytes, i) / 10d - 40;
        }

        internal override byte[] TranslateReadingToBytes(byte[] bytes, double reading, int i)
        {
            // Inverse of the read, and the cast truncates, so 25.07 is stored as 650.
            var data = BitConverter.GetBytes((ushort)((reading + 40) * 10));
            data.CopyTo(bytes, i);

            return bytes;
        }
    }
}
