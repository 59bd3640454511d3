/*
 * Humidity channel in %RH over 0 to 100. Its two-byte little-endian raw value is a signed
 * fixed-point number with 8 fractional bits.
 */
namespace VelleNix.Channels
{
    using System;

    using VelleNix.Units;

    using MTCommon;

    internal class RHTemp2000SensirionHumidityChannel : Channel
    {
        internal RHTemp2000SensirionHumidityChannel()
            : base(Endianness.LittleEndian, new CalCalcTwoPoint(), "RHTemp2000Sensirion")
        {
            this.Length = 2;
            Unit humidity = HumidityRH.Instance;
            SensorUnit = humidity;
            DisplayUnit = HumidityRH.Instance;
            SensorRange = new Range(0, 100);
            AbsoluteRange = new Range(0, 100);
            Resolution = 0.1;
        }

        internal override double TranslateBytesToReading(byte[] bytes, int index)
        {
            // The raw value is divided by 256. For example, raw 12800 gives 50.0 %RH.
            return BitConverter.ToInt16(bytes, index) / 256.0;
        }

        internal override byte[] TranslateReadingToBytes(byte[] byteArray, double value, int offset)
        {
            // Clamping to ±125 keeps value × 256 within ±32000, which fits in 16 bits.
            if (value > 125.0)
                value = 125.0;
            else if (value < -125.0)
                value = -125.0;
            value *= 256.0;
            // The mask 65520 (0xFFF0) clears the low four bits, so values step by 1/16 %RH. For
            // example, 50.03 × 256 = 12807.68, which truncates to 12807 and masks to 12800, giving
            // back 50.0.
            var count = (int) value & 65520;
            // Writes the low byte first, matching the little-endian read.
            byteArray[offset] = (byte) count;
            byteArray[offset + 1] = (byte) (count >> 8);
            return byteArray;
        }
    }
}
