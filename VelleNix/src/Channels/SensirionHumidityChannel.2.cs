/*
 * Converts a big-endian two-byte humidity count to %RH and back. The read direction applies a
 * quadratic in the low 12 bits plus a linear temperature correction. The write direction solves
 * that relation as a quadratic. Both directions read the Temperature property, so it must be set
 * before either conversion. The TemperatureUnit setter ignores its value and always reports
 * Celsius.
 */
using VelleNix.Units;
using System;

namespace VelleNix.Channels
{
    internal class SensirionHumidityChannel : Channel, ITemp
    {
        internal SensirionHumidityChannel() : base(Endianness.BigEndian, new CalCalcTwoPoint(), ChannelInformation.Humidity)
        {
            Length = 2;

            DisplayUnit = HumidityRH.Instance;
            SensorUnit = HumidityRH.Instance;
            SensorRange = AbsoluteRange = new MTCommon.Range(0, 100);

            Resolution = 0.1;
        }

        internal override double TranslateBytesToReading(byte[] buffer, int offset)
        {
            var curtemp = (buffer[offset] << 8) + buffer[offset + 1];

            //init value for humidity
            var humiCal = -2.0468;
            // Only the low 12 bits carry the count, and the top four bits of the word are
            // discarded. For example, count 2000 gives -2.0468 + 73.4 - 6.382 = 64.97 before
            // correction.
            var curhumi = curtemp & 0xfff;

            //calculate humidity
            humiCal += curhumi * 0.0367;
            humiCal += curhumi * curhumi * -1.5955e-06;

            //init value for humidity temperature compensation
            var compValue = (Temperature - 25.0) * (0.01 + 8.0E-5 * (curtemp & 0xfff));

            //temp compensations (linear)
            return humiCal + compValue;
        }

        internal override byte[] TranslateReadingToBytes(byte[] buffer, double reading, int offset)
        {
            //initial value to humidity conversion
            var humiA = -46.9762048;
            var humiB = 165.888 + 0.32768 * (Temperature - 25.0);
            var humiC = -4.0 + 0.01 * (Temperature - 25.0) - reading;
            // Takes the quadratic root with the + square root, and the result is scaled by 4096
            // below to get the raw count.
            var humi = (-humiB + Math.Sqrt(Math.Pow(humiB, 2) - 4 * humiA * humiC)) / (2 * humiA);

            //raw conversion
            int rawHumidity = (int)Math.Round(4096.0 * humi);
            // The count is written high byte first, and the byte casts keep only its low 16 bits.
            buffer[offset] = (byte)(rawHumidity >> 8);
            buffer[offset + 1] = (byte)rawHumidity;
            return buffer;
        }

        public Temperature TemperatureUnit { get { return TemperatureC.Instance; } set { } }
        
        public double Temperature { get; set; }
    }
}
