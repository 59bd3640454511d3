using System;

namespace VelleNix.Channels
{
    /// <summary>
    /// A channel for humidity from a BTemp device
    /// </summary>
    internal class BTempHumidityChannel : HDC2080HumidityChannel
    {
        #region Protected Methods

        /// <summary>
        /// A method to translate device raw bytes into channel readings
        /// </summary>
        /// <param name="data">bytes to translate</param>
        /// <param name="index">starting index in the raw bytes array</param>
        /// <returns>channel reading</returns>
        internal override double TranslateBytesToReading(byte[] data, int index) => (BitConverter.ToUInt16(data, index) / 10.0);

        /// <summary>
        /// A method to translate channel readings to device raw bytes
        /// </summary>
        /// <param name="b">byte array to update</param>
        /// <param name="value">value to translate</param>
        /// <param name="index">index to start in the raw bytes array</param>
        /// <returns>raw bytes array</returns>
        internal override byte[] TranslateReadingToBytes(byte[] b, double value, int index)
        {
            // Stored in tenths, so 45.6 becomes 456. The cast truncates toward zero, and only
            // values from 0 to 6553.5 fit a ushort.
            var data = (ushort)(value * 10);
            // BitConverter uses machine byte order, the same order the decode reads back with.
            var bytes = BitConverter.GetBytes(data);

            bytes.CopyTo(b, index);

            return b;
        }
        #endregion Protected Methods
    }
}
