/*
 * Converts a two-byte big-endian humidity count into percent relative humidity and back. Both
 * directions depend on Temperature, which is supplied through ITemp, so a caller must set it
 * before translating. If it is never set it stays 0, and the correction then works from 0 − 25.
 */
using VelleNix.Units;
using System;

namespace VelleNix.Channels
{
    internal class SensirionHumidityChannel : Channel, ITemp
    {
        private double _temperature;

        internal SensirionHumidityChannel()
            : base(Endianness.BigEndian, new CalCalcTwoPoint(), "Humidity")
        {
            Length = 2;

            SensorUnit = HumidityRH.Instance;
            DisplayUnit = HumidityRH.Instance;
            SensorRange = new Range(0, 100);
            AbsoluteRange = SensorRange;
            Resolution = 0.1;
        }
        #region Protected Methods

        internal override double TranslateBytesToReading(byte[] buffer, int index)
        {
            // The first byte is the high byte.
            var val = (buffer[index] << 8) + buffer[index + 1];

            // Apply polynomial
            double humidity = val & 0x0FFF;
            // Only the low 12 bits of the count enter the polynomial. For 0x0600 (1536) it gives
            // −2.0468 + 56.3712 − 3.7643 ≈ 50.56 before the temperature term is added.
            humidity = -2.0468 + (humidity * 0.0367) + ((humidity * humidity) * -1.5955E-6);

            // Apply temperature correction
            double add = (Temperature - 25) * (0.01 + (8E-5 * ((val & 0x0FFF))));

            // Adjust value with correction factor
            return humidity + add;
        }

        internal override byte[] TranslateReadingToBytes(byte[] buffer, double reading, int index)
        {
            // Apply polynomial
            const double c2 = -46.9762048;
            // The write treats the value as a quadratic c2·r² + c1·r + y = 0 in r, takes the root
            // with the plus sign, scales it by 4096 and stores it high byte first. Temperature
            // enters through both c1 and y.
            double c1 = 165.888 + (0.32768 * (Temperature - 25));
            int val;

            // Apply temperature correction
            double y = -4 + (0.01 * (Temperature - 25)) - reading;

            // Solve for RH
            double root = (-c1 + Math.Sqrt(Math.Pow(c1, 2) - 4 * c2 * y)) / (2 * c2);

            // Round to nearest number
            val = (int)Math.Round(4096 * root);

            // Encode value in big endian format
            buffer[index] = (byte)(val >> 8);
            buffer[index + 1] = (byte)(val);

            return buffer;
        }

        #endregion Protected Methods
        #region ITemp Members

        public Temperature TemperatureUnit
        {
            get { return TemperatureC.Instance; }
            // The unit is always Celsius, and any value assigned here is discarded.
            set { }
        }

        /// <summary>
        /// Holds whatever the caller last assigned. Both translation methods read it on every call.
        /// </summary>
        public double Temperature
        {
            get { return _temperature; }
            set { _temperature = value; }
        }

        #endregion ITemp Members
    }
}
