/*
 * Converts a one-byte temperature register to degrees Celsius and back, with the register storing
 * the temperature plus 60.
 */
using System;
using VelleNix.Properties;
using VelleNix.Units;
using MTCommon;

namespace VelleNix.Channels
{
    internal class RV3129RtcTemperatureChannel : Channel
    {
        internal RV3129RtcTemperatureChannel() : base(Endianness.LittleEndian, new CalCalcTwoPoint(), "Temperature")
        {
            Length = 1;
            SensorUnit = TemperatureC.Instance;
            DisplayUnit = TemperatureC.Instance;
            SensorRange = new Range(-40, 80);
            AbsoluteRange = new Range(-60, 194);
            Resolution = 1;
        }

        internal override double TranslateBytesToReading(byte[] bytes, int index)
        {
            // Register 0 reads as -60 and register 254 reads as 194, which are the two ends of
            // AbsoluteRange; register 85 reads as 25.
            return bytes[index] - 60;
        }

        internal override byte[] TranslateReadingToBytes(byte[] bytes, double reading, int index)
        {
            // The reading is shifted up by 60 and capped at 255 before the cast, which drops any
            // fraction, so 25.7 is stored as 85.
            byte reg = (byte)Math.Min(reading + 60, 255);
            bytes[index] = reg;
            return bytes;
        }
    }
}
