using VelleNix.Units;
using MTCommon;
using System;

namespace VelleNix.Channels
{
    /// <summary>
    /// A channel for temperature on a BTemp
    /// </summary>
    internal class BTempTemperatureChannel : Channel
    {
        #region Constructors

        /// <summary>
        /// Basic Constructor
        /// </summary>
        internal BTempTemperatureChannel() : base(Endianness.LittleEndian, new CalCalcTwoPoint(), Resource.Temperature)
        {
            Length = 2;
            SensorUnit = Temperature;
            DisplayUnit = Temperature;
            // AbsoluteRange is wider than SensorRange on this channel, unlike the channels that
            // copy one range into the other.
            AbsoluteRange = new Range(-40, 125);
            // Readings outside -20 to 60 can still be within AbsoluteRange.
            SensorRange = new Range(-20, 60);
            Resolution = 0.1;
        }

        #endregion Constructors

        #region Protected Methods

        /// <summary>
        /// A method to translate device raw bytes into channel readings
        /// </summary>
        /// <param name="data">bytes to translate</param>
        /// <param name="index">starting index in the raw bytes array</param>
        /// <returns>channel reading</returns>
        internal override double TranslateBytesToReading(byte[] data, int index) => (BitConverter.ToUInt16(data, index) / 10.0) - 30;

        /// <summary>
        /// A method to translate channel readings to device raw bytes
        /// </summary>
        /// <param name="b">byte array to update</param>
        /// <param name="value">value to translate</param>
        /// <param name="index">index to start in the raw bytes array</param>
        /// <returns>raw bytes array</returns>
        internal override byte[] TranslateReadingToBytes(byte[] b, double value, int index)
        {
            // Tenths of a degree shifted by 30, so 21.5 becomes 515. Only readings from -30 upward
            // map to non-negative ushort codes. The cast truncates toward zero.
            var data = (ushort)((value + 30) * 10);
            // + 30 is inverse offset
            var bytes = BitConverter.GetBytes(data);

            bytes.CopyTo(b, index);

            return b;
        }
        #endregion Protected Methods
    }
}
