/*
 * Maps a two-byte little-endian RTD temperature to degrees Celsius and back. ReferenceRange is the
 * scale per count and ReferenceValue is the offset subtracted after scaling.
 */
using VelleNix.Units;
using System;

namespace VelleNix.Channels
{
    internal class RealTempRTDChannel : Channel
    {
        internal RealTempRTDChannel(string name = "Temperature") : base(Endianness.LittleEndian, new CalCalcTwoPoint(), name)
        {
            HasRTD = true;
            Length = 2;

            DisplayUnit = TemperatureC.Instance;
            SensorUnit = TemperatureC.Instance;
            AbsoluteRange = new MTCommon.Range(-200, 360);
            SensorRange = new MTCommon.Range(-40, 140);
            ReferenceRange = 0.01;
            ReferenceValue = 205;

            Resolution = 0.01;
        }

        internal override double TranslateBytesToReading(byte[] buffer, int offset)
        {
            // The low byte comes first, so raw 22500 gives 22500 * 0.01 - 205 = 20.0 °C, and raw 0
            // gives -205.
            return (((buffer[offset + 1] << 8) + (buffer[offset])) * ReferenceRange) - ReferenceValue;
        }

        internal override byte[] TranslateReadingToBytes(byte[] buffer, double reading, int offset)
        {
            // Inverts the read formula and clamps the count to 0..65535 before Convert.ToUInt16
            // rounds it to the nearest integer, so 20.0 °C becomes (20 + 205) / 0.01 = 22500.
            UInt16 value = Convert.ToUInt16(Math.Max(Math.Min(((reading + ReferenceValue) / ReferenceRange), 65535), 0));
            buffer[offset + 1] = (byte)(value >> 8);
            buffer[offset] = (byte)(value);
            return buffer;
        }
    }
}
