using VelleNix.Units;
using MTCommon;
using System;

namespace VelleNix.Channels
{
    /// <summary>
    /// A channel for the RTD on BTemp
    /// </summary>
    internal class BTempRTDChannel : Channel
    {
        #region Constructors

        /// <summary>
        /// Basic Constructor
        /// </summary>
        internal BTempRTDChannel() : base(Endianness.LittleEndian, new CalCalcTwoPoint(), Resource.Temperature)
        {
            // Two bytes per sample, matching the ushort that is read and written.
            Length = 2;
            SensorUnit = Temperature;
            DisplayUnit = Temperature;
            // The +100 shift keeps this whole range non-negative: -100 stores as 0 and 200 stores
            // as 3000.
            SensorRange = new Range(-100, 200);
            AbsoluteRange = SensorRange;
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
        internal override double TranslateBytesToReading(byte[] data, int index) => (BitConverter.ToUInt16(data, index) / 10.0) - 100;

        /// <summary>
        /// A method to translate channel readings to device raw bytes
        /// </summary>
        /// <param name="b">byte array to update</param>
        /// <param name="value">value to translate</param>
        /// <param name="index">index to start in the raw bytes array</param>
        /// <returns>raw bytes array</returns>
        internal override byte[] TranslateReadingToBytes(byte[] b, double value, int index)
        {
            // Shifted by 100 so negative temperatures fit an unsigned code. For example, -12.3
            // becomes 877. The cast truncates toward zero.
            var data = (ushort)((value + 100) * 10);
            // Machine byte order, matching BitConverter.ToUInt16 in the decode.
            var bytes = BitConverter.GetBytes(data);

            bytes.CopyTo(b, index);

            return b;
        }
        #endregion Protected Methods
    }
}
