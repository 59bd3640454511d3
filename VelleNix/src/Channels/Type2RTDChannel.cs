using VelleNix.Units;
using MTCommon.Extensions;
using System;
using System.Linq;

namespace VelleNix.Channels
{
    /// <summary>
    /// Supports a type 2 RTD input.
    /// The conversion of the reading from a byte array to double and from double to a byte aray is done by method overloads.
    /// </summary>
    internal class Type2RTDChannel : Channel
    {

        /// <summary>
        /// Default Constructor.
        /// </summary>
        internal Type2RTDChannel(string name = "Temperature")
            : base(Endianness.BigEndian, new CalCalcTwoPoint(), name)
        {
            Length = 3;
            HasRTD = true;
            SensorUnit = TempOhms.Instance;
            DisplayUnit = TemperatureC.Instance;
            AbsoluteRange = new Range(0.000, 5000.0);
            SensorRange = new Range(0.0, 500.0);
            Resolution = 1.0 / 1000;
        }


        /// <summary>
        /// Translate the bytes we receive from the unit to the reading.
        /// </summary>
        /// <param name="data">byte array</param>
        /// <param name="index">starting index</param>
        /// <returns>reading</returns>
        internal override double TranslateBytesToReading(byte[] data, int index)
        {
            int adc = 0;
            // Three bytes form a big-endian 24-bit count from 0 to 16777215.
            adc = (data[index] << 16) + (data[index + 1] << 8) + (data[index + 2]);
            // When the top bit of the first byte is set the count is forced to 0, so the reading
            // becomes 0 ohms.
            if(data[index].BitTest(7))
            {
                adc = 0;
            }

            // 10 kOhm divider over a 2^24 scale: adc 4194304 gives 4194304 / 12582912 * 10000 =
            // about 3333 ohms.
            return ((double)adc) / (16777216 - adc) * 10000;
        }

        /// <summary>
        /// Translate reading to bytes to send to the unit.
        /// </summary>
        /// <param name="data">byte array</param>
        /// <param name="reading">temperature</param>
        /// <param name="index">sensor index</param>
        /// <returns>translated bytes</returns>
        internal override byte[] TranslateReadingToBytes(byte[] data, double reading, int index)
        {
            double resistance = reading;
            int adc = 0;

            // Inverse of the read formula; capped at 8388607 so the top bit stays clear, since a
            // set top bit would read back as 0.
            resistance = (16777216) * (resistance / (resistance + 10000));
            if (resistance > 8388607)
                resistance = 8388607;
            if (resistance < 0)
                resistance = 0;
            adc = (int)Math.Round(resistance); // Use Math.Round() for accurate conversion and writex
            // Written big-endian to match how TranslateBytesToReading assembles the three bytes.
            data[index] = (byte)(adc >> 16);
            data[index + 1] = (byte)(adc >> 8);
            data[index + 2] = (byte)(adc);

            return data;
        }
    }
}
