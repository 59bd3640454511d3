using System;
using VelleNix.Units;
using MTCommon;

namespace VelleNix.Channels
{
    /// <summary>
    /// HDC2080 temperature channel.
    /// </summary>
    internal class HDC2080TemperatureChannel : Channel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HDC2080TemperatureChannel"/> class.
        /// </summary>
        internal HDC2080TemperatureChannel() : base(Endianness.LittleEndian, new CalCalcTwoPoint(), Properties.CalTypeRes.SingleTemp)
        {
            Length = 2;

            DisplayUnit = TemperatureC.Instance;
            SensorUnit = TemperatureC.Instance;
            AbsoluteRange = new Range(-40, 125);
            SensorRange = new Range(-20, 60);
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
            // Raw 0 maps to -40 °C and the full scale approaches 125 °C, e.g. raw 32768 gives 42.5
            // °C.
            return BitConverter.ToUInt16(recordBytes, index) * 165.0 / 65536 - 40;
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
            // This inverts the read formula with truncation; 125 °C would give 65536, which does
            // not fit in a ushort.
            BitConverter.GetBytes((ushort)((reading + 40) / 165 * 65536)).CopyTo(inputBytes, index);
            return inputBytes;
        }
    }
}
