/*
 * Translates the two-byte little-endian count from the LTC2484 internal temperature sensor into
 * degrees Celsius and back. The count is scaled by 78.125/4096 and divided by 1.4 to get kelvin,
 * and then 273 is subtracted.
 */
using VelleNix.Units;
using MTCommon;
using System;

namespace VelleNix.Channels
{
    internal class LTC2484InternalVPTATTemperatureChannel : Channel
    {
        internal LTC2484InternalVPTATTemperatureChannel(string channelName = "Temperature") : base(Endianness.LittleEndian, new CalCalcTwoPoint(), channelName)
        {
            Length = 2;
            SensorUnit = DisplayUnit = TemperatureC.Instance;

            ReferenceValue = 2.5;
            SensorRange = AbsoluteRange = new Range(-60, 200);
            Resolution = 0.01;
        }

        internal override double TranslateBytesToReading(byte[] data, int startIndex)
        {
            // For example, count 21873 gives 21873 × 78.125 / 4096 / 1.4 ≈ 298.0 K, which is about
            // 25.0 °C.
            return BitConverter.ToUInt16(data, startIndex) * 78.125 / 4096 / 1.4 - 273;
        }

        internal override byte[] TranslateReadingToBytes(byte[] data, double inputValue, int startIndex)
        {
            // Keep value within range
            if (inputValue > 127)
                inputValue = 127;
            if (inputValue < -128)
                inputValue = -128;

            // The input is clamped to -128..127 °C first, then the reading formula is inverted.
            // For example, 25 °C becomes 298 × 1.4 × 4096 / 78.125 ≈ 21873.
            inputValue = (inputValue + 273) * 1.4 * 4096 / 78.125;

            // The low byte is written first, matching the little-endian order given to the base
            // constructor.
            data[startIndex] = (byte)inputValue;
            data[startIndex + 1] = (byte)((int)inputValue >> 8);

            return data;
        }

    }
}
