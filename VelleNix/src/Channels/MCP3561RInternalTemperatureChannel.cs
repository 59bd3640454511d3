/*
 * Converts a 3-byte little-endian value to and from a Celsius reading with a fixed linear scale,
 * using a 2.5 reference and a gain of 1; the two translate methods apply the same formula in
 * opposite directions.
 */
using System;
using System.Linq;
using VelleNix.Units;
using MTCommon;

namespace VelleNix.Channels
{
    class MCP3561RInternalTemperatureChannel : Channel
    {
        internal MCP3561RInternalTemperatureChannel(string localizationResource)
            : base(Endianness.LittleEndian, new CalCalcTwoPoint(), localizationResource)
        {
            Length = 3;
            SensorUnit = DisplayUnit = TemperatureC.Instance;
            SensorRange = new Range(-40, 80);
            AbsoluteRange = new Range(-60, 200);
            Resolution = 0.01;
        }

        internal override double TranslateBytesToReading(byte[] bytes, int i)
        {
            const double gain = 1;
            const double vRef = 2.5;
            // A zero byte is appended so the 3 bytes fill an int; on a little-endian host it
            // becomes the top byte, so the value is never negative.
            int data = BitConverter.ToInt32(bytes.Skip(i).Take(Length).Concat(new byte[] { 0 }).ToArray(), 0);
            return (0.00040096 * data) * (vRef / gain) - 269.13;
        }

        internal override byte[] TranslateReadingToBytes(byte[] bytes, double reading, int i)
        {
            const double gain = 1;
            const double vRef = 2.5;
            // Inverse of the read, truncated toward zero, and only the low 3 bytes of the int are
            // written; for example, 25 °C gives a count of roughly 293,400.
            byte[] data = BitConverter.GetBytes((int)((reading + 269.13) / (vRef / gain) / 0.00040096)).Take(Length).ToArray();
            data.CopyTo(bytes, i);
            return bytes;
        }
    }
}
