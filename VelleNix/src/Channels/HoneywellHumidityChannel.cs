/*
 * Converts one raw humidity byte to percent relative humidity and back, using a correction factor
 * of 1.0546 minus 0.00216 times Temperature. Temperature is in degrees Celsius and must be set
 * before either translation; while it is still 0 the factor is 1.0546.
 */
using System;
using VelleNix.Units;
using VelleNix.Helpers;

namespace VelleNix.Channels
{
    /// <summary>
    /// Humidity Channel that require a temperature to calculate the reading
    /// </summary>
    class HoneywellHumidityChannel : Channel, ITemp
    {
        internal HoneywellHumidityChannel() : base(VelleNix.Endianness.BigEndian, new CalCalcTwoPoint(), "Humidity")
        {
            Length = 1;
            SensorUnit = HumidityRH.Instance;
            DisplayUnit = HumidityRH.Instance;
            SensorRange = AbsoluteRange = new Range(0, 100);
            Resolution = .25;
        }

        internal override double TranslateBytesToReading(byte[] data, int offset)
        {
            int Count = 0;

            Count = Convert.ToInt32(data[offset]);
            // At 25 °C the factor is 1.0006. The quadratic in the count gives the uncorrected RH,
            // which is then divided by this factor.
            double temperatureCorrection = 1.0546 - .00216 * Temperature;
            double correctedRH = (Math.Pow(Count, 2) * -0.000536699084 + Count * 0.752433830585 - 31.713977561624) / temperatureCorrection;
            return correctedRH;

        }
        internal override byte[] TranslateReadingToBytes(byte[] bytes, double reading, int offset)
        {
            int Count = 0;

            double temperatureCorrection = 1.0546 - .00216 * Temperature;
            reading = temperatureCorrection * reading;
            // Maps 0 % linearly to count 40 and 100 % to count 200. For example, 50 % at 25 °C
            // becomes 50.03, then 120.05, which rounds to 120.
            Count = Convert.ToInt32(Math.Round((reading / 100 * 160 + 40)));
            bytes[offset] = (byte)Count;
            return bytes;

        }

        private double _temperature;

        public Temperature TemperatureUnit
        {
            // This is always Celsius, and the setter discards its value.
            get { return VelleNix.Units.TemperatureC.Instance; }
            set { }
        }
        public double Temperature
        {
            get { return this._temperature; }
            set { this._temperature = value; }
        }
    }
}
