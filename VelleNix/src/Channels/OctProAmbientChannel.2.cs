/*
 * Ambient temperature channel that uses a caller-given data length. It decodes through the MCP9808
 * conversion extension and does not support encoding.
 */
using System;
using VelleNix.Communications.OctPro;
using VelleNix.Communications.Ugn;
using VelleNix.Units;
using MTCommon;
using VelleNix.Properties;

namespace VelleNix.Channels
{
    internal class OctProAmbientChannel : Channel
    {
        internal OctProAmbientChannel(int dataLength)
            : base(Endianness.LittleEndian, new CalCalcTwoPoint(), Resources.DisplayName_AmbientTemperature)
        {
            // The byte width comes from the caller rather than a fixed size, so the same channel
            // fits differing payload layouts.
            Length = dataLength;
            SensorUnit = TemperatureC.Instance;
            DisplayUnit = TemperatureC.Instance;
            Resolution = 0.1;
            SensorRange = new Range(-20, 80);
            AbsoluteRange = new Range(-40, 125);
        }

        internal override Double TranslateBytesToReading(Byte[] buffer, Int32 offset)
        {
            // Decoding is delegated entirely to the extension, which reads from offset.
            return buffer.ToMCP9808AmbientTemperatureCelsius(offset);
        }

        internal override Byte[] TranslateReadingToBytes(Byte[] buffer, Double reading, Int32 offset)
        {
            // Writing a reading back into bytes is not supported for this channel.
            throw new NotSupportedException();
        }
    }
}
