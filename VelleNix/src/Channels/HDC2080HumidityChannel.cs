using System;
using VelleNix.Units;
using MTCommon;

namespace VelleNix.Channels
{
    /// <summary>
    /// HDC2080 humidity channel.
    /// </summary>
    internal class HDC2080HumidityChannel : Channel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HDC2080HumidityChannel"/> class.
        /// </summary>
        internal HDC2080HumidityChannel() : base(Endianness.LittleEndian, new CalCalcTwoPoint(), Properties.CalTypeRes.SingleHumidity)
        {
            Length = 2;

            DisplayUnit = HumidityRH.Instance;
            SensorUnit = HumidityRH.Instance;
            // AbsoluteRange covers the full 0 to 100 % that the encoding can express, while
            // SensorRange stops at 95.
            AbsoluteRange = new Range(0, 100);
            SensorRange = new Range(0, 95);
            Resolution = .1;
        }

        /// <summary>
        /// This method is called to translate the bytes that are read from the channel into a reading.
        /// </summary>
        /// <param name="recordBytes">
        /// The record bytes.
        /// </param>
        /// <param name="index">
        /// The index.
        /// </param>
        /// <returns>
        /// The <see cref="double"/>.
        /// </returns>
        internal override double TranslateBytesToReading(byte[] recordBytes, int index)
        {
            // The full 16-bit scale maps to 0 to 100 %RH, e.g. raw 32768 gives 50.0.
            return BitConverter.ToUInt16(recordBytes, index) * 100.0 / 65536.0;
        }

        /// <summary>
        /// This method will take a reading and return the byte array containing the information to be saved to the device.
        /// </summary>
        /// <param name="inputBytes">
        /// The input bytes.
        /// </param>
        /// <param name="reading">
        /// The reading.
        /// </param>
        /// <param name="index">
        /// The index to place the data inside of the array.
        /// </param>
        /// <returns>
        /// The <see cref="byte[]"/>.
        /// </returns>
        internal override byte[] TranslateReadingToBytes(byte[] inputBytes, double reading, int index)
        {
            // The cast truncates, so a reading that is round-tripped can drop by one count; a
            // reading of 100 gives 65536, which does not fit in 16 bits.
            BitConverter.GetBytes((ushort)(reading / 100 * 65536)).CopyTo(inputBytes, index);
            return inputBytes;
        }
    }
}
