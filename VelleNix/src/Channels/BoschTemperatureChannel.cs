using VelleNix.Units;
using MTCommon;

namespace VelleNix.Channels
{
    /// <summary>
    /// A Channel for Temperature on a device with a Bosch sensor
    /// </summary>
    internal class BoschTemperatureChannel : Channel
    {
        /// <summary>
        /// Temperature is carried as a signed 32-bit count of hundredths of a degree.
        /// </summary>
        public BoschTemperatureChannel() : base(Endianness.LittleEndian, new CalCalcTwoPoint(), Resource.Temperature)
        {
            // Four bytes, matching the Int32 read and written.
            Length = 4;
            SensorUnit = Temperature;
            DisplayUnit = Temperature;
            SensorRange = new Range(-40, 85);
            AbsoluteRange = SensorRange;

            Resolution = 1 / 100.0;
        }

        /// <summary>
        /// Translates bytes to the reading. Temperature is a 4 byte value
        /// </summary>
        /// <param name="data">Bytes to translate</param>
        /// <param name="index">Start index</param>
        /// <returns>Double value</returns>
        internal override double TranslateBytesToReading(byte[] data, int index) => System.BitConverter.ToInt32(data, index) / 100.0;

        /// <summary>
        /// Translate the double to the bytes to update
        /// </summary>
        /// <param name="b">Bytes to update</param>
        /// <param name="value">Value to translate</param>
        /// <param name="index">Start index</param>
        /// <returns>Updated Bytes</returns>
        internal override byte[] TranslateReadingToBytes(byte[] b, double value, int index)
        {
            // For example, -12.34 becomes -1234. A signed int holds negative readings directly, so
            // no offset is needed. The cast truncates toward zero.
            var data = System.BitConverter.GetBytes((int)(value * 100));
            // Always copies four bytes, so b must have room from index through index + 3.
            System.Array.Copy(data, 0, b, index, data.Length);
            return b;
        }
    }
}
