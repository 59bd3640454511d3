using System;
using System.Linq;
using VelleNix.Units;
using VelleNix.Helpers;
using MTCommon;

namespace VelleNix.Channels
{
    internal class PulseChannel : Channel
    {
        #region Constructors

        /// <summary>
        /// Creates a new instance of the PulseChannel class
        /// </summary>
        internal PulseChannel(Endianness endianness, int bytesLength = 4)
            : base(endianness, null, "Pulse")
        {
            Length = bytesLength;
            // Length is limited to 1 to 4 bytes so the count fits the uint used when writing. Any
            // other value throws after Length has been assigned.
            if (Length < 1 || Length > 4)
            {
                throw new ArgumentOutOfRangeException(nameof(bytesLength));
            }

            SensorUnit = DisplayUnit = Units.Pulse.Instance;
            // The count spans 0..2^(8 * Length) - 1. For example, Length 2 gives 0..65535.
            ReferenceRange = Math.Pow(2, Length * 8);
            ReferenceValue = 1;
            var range = new Range(0, ReferenceRange - 1);
            SensorRange = range;
            AbsoluteRange = range;
            Resolution = 1;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Converts a series of bytes to a reading value.
        /// </summary>
        /// <param name="array">The array of bytes to be translated.</param>
        /// <param name="index">The index to start at when translating bytes.</param>
        /// <returns> An unformatted device reading.</returns>
        internal override double TranslateBytesToReading(byte[] array, int index)
        {
            // For big-endian input the last byte is least significant. For little-endian input the
            // first byte is.
            return Endianness == Endianness.BigEndian
                ? Enumerable.Range(0, Length)
                    .Sum(shift => (uint)(array[index + Length - 1 - shift] << shift * 8))
                : Enumerable.Range(0, Length).Sum(shift => (uint)(array[index + shift] << shift * 8));
        }

        /// <summary>
        /// Converts an unformatted reading to a series of bytes and places them into a byte array.
        /// </summary>
        /// <param name="array">The array to add the bytes to.</param>
        /// <param name="value">The unformatted reading to be converted.</param>
        /// <param name="index">The index in the array to start inserting bytes.</param>
        /// <returns>An array of bytes of the translated reading.</returns>
        internal override byte[] TranslateReadingToBytes(byte[] array, double value, int index)
        {
            // Clamping before rounding keeps the uint cast from wrapping and keeps the value
            // within Length bytes.
            value = Math.Max(0, value);
            value = Math.Min(Math.Pow(256, Length) - 1, value);

            // GetBytes follows host byte order, so on a little-endian host the low-order bytes
            // come first. For big-endian output only the first Length bytes are taken and then
            // reversed.
            byte[] bytes = BitConverter.GetBytes((uint)Math.Round(value));

            if (Endianness == Endianness.BigEndian)
            {
                Array.Copy(bytes.Take(Length).Reverse().ToArray(), 0, array, index, Length);
            }
            else
            {
                Array.Copy(bytes, 0, array, index, Length);
            }

            return array;
        }

        #endregion Methods
    }
}
