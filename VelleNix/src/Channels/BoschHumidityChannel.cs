using VelleNix.Units;
using MTCommon;

namespace VelleNix.Channels
{
    /// <summary>
    /// A channel for humidity on a device with a Bosch sensor.
    /// </summary>
    internal class BoschHumidityChannel : Channel
    {
        /// <summary>
        /// Humidity is carried as a signed 32-bit fixed-point value in 1/1024 %RH.
        /// </summary>
        public BoschHumidityChannel() : base(Endianness.LittleEndian, new CalCalcTwoPoint(), Resource.Humidity)
        {
            // Four bytes, matching the Int32 read and written.
            Length = 4;
            SensorUnit = HumidityRH;
            DisplayUnit = HumidityRH;
            SensorRange = new Range(0, 100);
            AbsoluteRange = SensorRange;

            // 0.008 %RH.
            Resolution = 8 / 1000.0;
        }

        /// <summary>
        /// Decodes humidity from raw, little endian integer
        /// formatted as Bosch's package.
        /// </summary>
        /// <param name="data">Source data for channel reading.</param>
        /// <param name="index">Sample index of data.</param>
        /// <returns>Humidity .</returns>
        internal override double TranslateBytesToReading(byte[] data, int index) => System.BitConverter.ToInt32(data, index) / 1024.0;

        /// <summary>
        /// Writes humidity to little endian integer formatted
        /// as Bosch's package.
        /// </summary>
        /// <param name="b">bytes to write into.</param>
        /// <param name="value">channel reading value.</param>
        /// <param name="index">Start index</param>
        /// <returns>Bytes to write into outlog.</returns>
        internal override byte[] TranslateReadingToBytes(byte[] b, double value, int index)
        {
            // For example, 50.0 %RH becomes 51200. The cast truncates toward zero, so the round
            // trip can lose up to one 1/1024 step.
            var data = System.BitConverter.GetBytes((int)(value * 1024));
            // Always copies four bytes, so b must have room from index through index + 3.
            System.Array.Copy(data, 0, b, index, data.Length);
            return b;
        }
    }
}
