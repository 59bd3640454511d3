/*
 * Converts a one-byte humidity count to percent relative humidity and back, with both directions
 * scaled by the temperature factor (1.0546 - 0.00216 × Temperature). Temperature therefore has to
 * be set before either conversion runs. TemperatureUnit always reports Celsius and ignores
 * assignments.
 */
using System;

namespace VelleNix.Channels
{
    internal class HoneywellHumidityChannel : Channel, VelleNix.Units.ITemp
    {
        private double temperature;

        public VelleNix.Units.Temperature TemperatureUnit { get { return VelleNix.Units.TemperatureC.Instance; } set { } }

        public double Temperature { get => temperature; set => temperature = value; }

        internal HoneywellHumidityChannel() : base(Endianness.BigEndian, new CalCalcTwoPoint(), "Humidity")
        {
            Length = 1;
            SensorUnit = DisplayUnit = VelleNix.Units.HumidityRH.Instance;
            SensorRange = AbsoluteRange = new MTCommon.Range(0.0, 100);
            Resolution = 0.5;
        }

        internal override double TranslateBytesToReading(byte[] data, int startIndex)
        {
            int adcValue = 0;
            adcValue = data[startIndex];
            // This is a quadratic in the raw count, divided by the temperature factor. For
            // example, count 120 gives 90.292 - 31.714 - 7.728 = 50.85, and at 25 °C the factor is
            // 1.0006, so the result is about 50.82 %RH.
            return (-31.713977561624 + 0.752433830585 * adcValue + -0.000536699084 * Math.Pow(adcValue, 2)) / (1.0546 - 0.00216 * Temperature);
        }

        internal override byte[] TranslateReadingToBytes(byte[] data, double inputValue, int startIndex)
        {
            int adcValue = 0;
            inputValue = (1.0546 - 0.00216 * Temperature) * inputValue;
            // Encoding uses a straight line after the temperature scaling: 0 % maps to count 40
            // and 100 % maps to count 200. For example, 50 % at 25 °C becomes 50.03, which gives
            // 80.05 + 40 and rounds to 120.
            adcValue = (int)Math.Round(inputValue / 100 * 160 + 40);

            data[startIndex] = (byte)adcValue;

            return data;
        }
    }
}
