using VelleNix.Units;
using MTCommon;

namespace VelleNix.Channels
{
    /// <summary>
    /// A channel for pressure on a device with a Bosch sensor.
    /// </summary>
    internal class BoschPressureChannel : Channel
    {
        /// <summary>
        /// Pressure is carried as a signed 32-bit count of hundredths of a pascal.
        /// </summary>
        public BoschPressureChannel() : base(Endianness.LittleEndian, new CalCalcTwoPoint(), Resource.Barometric)
        {
            // Four bytes, matching the Int32 read and written.
            Length = 4;
            SensorUnit = PascalsA;
            DisplayUnit = PascalsA;
            // The top of the range, 110000 Pa, scales to 11,000,000, well inside int range.
            SensorRange = new Range(30000, 110000);
            AbsoluteRange = SensorRange;
            Resolution = .18;
        }

        /// <summary>
        /// Decodes pressure from raw, little endian integer
        /// formatted as Bosch's package.
        /// </summary>
        /// <param name="data">Source data for channel reading.</param>
        /// <param name="index">Sample index of data.</param>
        /// <returns>Pressure .</returns>
        internal override double TranslateBytesToReading(byte[] data, int index) => System.BitConverter.ToInt32(data, index) / 100.0;

        /// <summary>
        /// Writes pressure to little endian integer formatted
        /// as Bosch's package.
        /// </summary>
        /// <param name="b">bytes to write into.</param>
        /// <param name="value">channel reading value.</param>
        /// <param name="index">Start index</param>
        /// <returns>Bytes to write into outlog.</returns>
        internal override byte[] TranslateReadingToBytes(byte[] b, double value, int index)
        {
            // For example, 101325.0 Pa becomes 10,132,500. The cast truncates toward zero.
            var data = System.BitConverter.GetBytes((int)(value * 100));
            // Always copies four bytes, so b must have room from index through index + 3.
            System.Array.Copy(data, 0, b, index, data.Length);
            return b;
        }
    }
}
