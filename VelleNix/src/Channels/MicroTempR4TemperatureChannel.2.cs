/*
 * Temperature channel that stores Celsius readings as an unsigned 16-bit count of tenths, offset
 * by 40 degrees so −40 °C is zero.
 */
using System;
using VelleNix.Communications.Ugn;
using VelleNix.Units;
using MTCommon;
using VelleNix.Properties;

namespace VelleNix.Channels
{
    internal class MicroTempR4TemperatureChannel : Channel
    {
        internal MicroTempR4TemperatureChannel()
            : base(Endianness.LittleEndian, new CalCalcTwoPoint(), Resources.DisplayName_Temperature)
        {
            Length = UgnX4.ThermistorDataSizeMicroTempR4;
            SensorUnit = TemperatureC.Instance;
            DisplayUnit = TemperatureC.Instance;
            AbsoluteRange = new Range(-40.0, 125.0);
            SensorRange = new Range(-40.0, 80.0);
            Resolution = .1;
        }

        internal override Double TranslateBytesToReading(Byte[] buffer, Int32 offset)
        {
            // Example: raw 650 gives 65.0 − 40 = 25.0 °C, and raw 0 gives −40 °C.
            var value = BitConverter.ToUInt16(buffer, offset) / 10.0 - 40.0;
            return value;
        }

        internal override Byte[] TranslateReadingToBytes(Byte[] buffer, Double reading, Int32 offset)
        {
            // Inverse of the read: 25 °C becomes (25 + 40) × 10 = 650. Fractions below a tenth are
            // truncated.
            var value = BitConverter.GetBytes((UInt16)((reading + 40.0) * 10));
            value.CopyTo(buffer, offset);
            return buffer;
        }
    }
}
