/*
 * Pressure channel that stores millibar readings as a four-byte integer in hundredths.
 */
using System;
using VelleNix.Communications.Ugn;
using VelleNix.Units;
using MTCommon;
using VelleNix.Properties;

namespace VelleNix.Channels
{
    internal class MS5607PressureChannel : Channel
    {
        internal MS5607PressureChannel()
            : base(Endianness.LittleEndian, new CalCalcTwoPoint(), Resources.DisplayName_Pressure)
        {
            Length = 4;
            AbsoluteRange = new Range(10.0, 1300.0);
            SensorRange = new Range(100.0, 1260.0);
            SensorUnit = DisplayUnit = MillibarA.Instance;
            Resolution = .05;
        }

        internal override Double TranslateBytesToReading(Byte[] buffer, Int32 offset)
        {
            // Example: raw 101325 reads as 1013.25 mbar.
            return BitConverter.ToInt32(buffer, offset) / 100.0;
        }

        internal override Byte[] TranslateReadingToBytes(Byte[] buffer, Double reading, Int32 offset)
        {
            // The cast truncates, so 1013.255 becomes 101325 and loses the fraction below one
            // hundredth.
            var bytes = BitConverter.GetBytes((Int32)(reading * 100));
            bytes.CopyTo(buffer, offset);
            return buffer;
        }
    }
}
