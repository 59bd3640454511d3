/*
 * Reads and writes a Celsius value stored as a raw integer of Length bytes. The raw value maps
 * linearly to temperature, and the write path is the inverse of the read path.
 */
using System;
using System.Linq;
using VelleNix.Communications.Ugn;
using VelleNix.Units;
using MTCommon;

namespace VelleNix.Channels
{
    internal class MCP3561RInternalTemperatureChannel : Channel
    {
        internal MCP3561RInternalTemperatureChannel(string serialNumber)
            : base(Endianness.LittleEndian, new CalCalcTwoPoint(), serialNumber)
        {
            Length = VelleNix.Communications.Ugn.UgnX4.ThermistorDataSize;
            SensorUnit = TemperatureC.Instance;
            DisplayUnit = TemperatureC.Instance;
            SensorRange = new Range(-40.0, 80.0);
            AbsoluteRange = new Range(-60.0, 200.0);
            Resolution = 0.01;
        }

        internal override double TranslateBytesToReading(Byte[] buffer, Int32 offset)
        {
            // One zero byte is appended so ToInt32 gets enough bytes when Length is three. On a
            // little-endian host that zero is the top byte, so the value stays non-negative.
            // Example: data 1000 gives 0.00040096 × 1000 × 2.5 − 269.13 = −268.1276.
            Int32 data = BitConverter.ToInt32(buffer.Skip(offset).Take(Length).Concat(new Byte[] { 0 }).ToArray(), 0);
            return ((.00040096 * data * 2.5) - 269.13);
        }

        internal override Byte[] TranslateReadingToBytes(Byte[] buffer, Double reading, Int32 offset)
        {
            // Inverts the read formula and truncates toward zero, so −268.1276 gives back 1000.
            // Only the low Length bytes are written.
            Int32 data = (Int32)((reading + 269.13) / 2.5 / .00040096);
            byte[] bytes = BitConverter.GetBytes(data).Take(Length).ToArray();
            bytes.CopyTo(buffer, offset);
            return buffer;
        }
    }
}
