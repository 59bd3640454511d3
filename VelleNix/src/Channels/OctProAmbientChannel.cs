/*
 * Reads an ambient temperature in Celsius from a channel whose length the caller sets, decoding it
 * through an MCP9808 conversion; writing readings back is not supported.
 */
using System;
using VelleNix.Communications.OctPro;
using VelleNix.Units;
using MTCommon;

namespace VelleNix.Channels
{
    class OctProAmbientChannel : Channel
    {
        internal OctProAmbientChannel(int channelLength)
            : base(Endianness.LittleEndian, new CalCalcTwoPoint(), Strings.Device_IDAmbient)
        {
            // The length comes from the caller rather than being fixed here.
            Length = channelLength;
            SensorUnit = DisplayUnit = TemperatureC.Instance;
            Resolution = 0.1;
            SensorRange = new Range(-20, 80);
            AbsoluteRange = new Range(-40, 125);
        }

        internal override double TranslateBytesToReading(byte[] bytes, int i)
        {
            return bytes.ToMCP9808AmbientTemperatureCelsius(i);
        }

        internal override byte[] TranslateReadingToBytes(byte[] bytes, double reading, int i)
        {
            throw new NotSupportedException();
        }
    }
}
