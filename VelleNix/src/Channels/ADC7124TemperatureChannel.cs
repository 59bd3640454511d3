using VelleNix.Units;
using MTCommon;
using MTCommon.Extensions;
using System;
using System.Linq;

namespace VelleNix.Channels
{
    /// <summary>
    /// ADC7124 on-chip temperature sensor.
    /// </summary>
    internal class ADC7124TemperatureChannel : Channel
    {
        /// <summary>
        /// Basic Constructor
        /// </summary>
        public ADC7124TemperatureChannel() : base(Endianness.LittleEndian, new CalCalcTwoPoint(), Resource.Temperature)
        {
            // Three raw bytes per sample, matching the Take(Length) used when decoding.
            Length = 3;

            SensorUnit = Temperature;
            DisplayUnit = Temperature;
            SensorRange = new Range(-40, 125);
            AbsoluteRange = SensorRange;
            Resolution = 0.01;
        }

        /// <summary>
        /// Translated value as a double of the raw data
        /// </summary>
        /// <param name="arr">Raw Data</param>
        /// <param name="i">Index to start</param>
        /// <returns>Calculated value</returns>
        internal override double TranslateBytesToReading(byte[] arr, int i)
        {
            // Subtract the 2^23 mid-scale code, divide by 13584 counts per degree, then shift by
            // 272.5. For example, code 12,429,848 gives 297.5 - 272.5 = 25.0.
            double val = ((arr.Skip(i).Take(Length).ToArray().ToInt32() - (1L << 23)) / (13584.0)) - 272.5;
            return val;
        }

        /// <summary>
        /// Translate the double to raw data in the byte array.
        /// </summary>
        /// <param name="b">Bytes to update</param>
        /// <param name="d">Value to translate</param>
        /// <param name="i">Index to start in the bytes</param>
        /// <returns>Updated Byte Array</returns>
        internal override byte[] TranslateReadingToBytes(byte[] b, double d, int i)
        {
            // Exact inverse of the decode. Convert.ToInt32 rounds to the nearest integer rather
            // than truncating, with halves going to the even value.
            int value = Convert.ToInt32(((d + 272.5) * (13584)) + (1 << 23));

            byte[] byteValue = value.ToByteArray(Length);

            byteValue.CopyTo(b, i);

            return b;
        }
    }
}
