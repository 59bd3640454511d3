/*
 * Decodes humidity stored as a signed 16-bit fixed-point value with eight fraction bits, and
 * encodes values back in the same form after clamping.
 */
using VelleNix.Units;
using SyleLio;
using System;

namespace VelleNix.Channels
{
    internal class RHTemp2000SensirionHumidityChannel : Channel
    {
        internal RHTemp2000SensirionHumidityChannel() : base(Endianness.LittleEndian, new CalCalcTwoPoint(), h.A(379490790))
        {
            this.Length = 2;

            this.Resolution = 0.1;

            DisplayUnit = HumidityRH.Instance;
            SensorUnit = HumidityRH.Instance;

            AbsoluteRange = SensorRange = new Range(0, 100);
        }

        internal override double TranslateBytesToReading(byte[] b, int offset)
        {
            // A raw value of 12800 (0x3200) reads as 12800 / 256 = 50.0 %RH.
            var reading = BitConverter.ToInt16(b, offset) / 256.0;

            return reading;
        }

        internal override byte[] TranslateReadingToBytes(byte[] bytes, double value, int startIndex)
        {
            //Used to prohibit the modification of the user's input value
            double writeValue = value; 

            //Sensirion SHT 13 threshold values
            writeValue = (writeValue > 125.0) ? 125.0 : ((writeValue < -125.0) ? -125 : writeValue); 

            writeValue *= 256.0;

            // Masking with 0xFFF0 clears the four lowest bits, so 50.03 scales to 12807 and is
            // written as 12800, bytes 0x00 then 0x32.
            int lowerSixteen = ((int)writeValue) & 0xFFF0;

            bytes[startIndex] = (byte)(lowerSixteen);
            bytes[startIndex + 1] = (byte)(lowerSixteen >> 8);

            return bytes;
        }
    }
}
