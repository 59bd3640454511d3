namespace VelleNix.Channels
{
    using System;
    using MTCommon.Extensions;

    /// <summary>
    /// Defines the <see cref="Type3ThermocoupleChannel" />.
    /// </summary>
    internal class Type3ThermocoupleChannel : ThermocoupleChannel
    {
        internal Type3ThermocoupleChannel()
            : base(Endianness.BigEndian, new CalCalcTwoPoint())
        {
        }

        #region Internal Methods

        /// <summary>
        /// Translates the bytes to reading.
        /// </summary>
        /// <param name="rawBytes">The rawBytes<see cref="byte[]"/>.</param>
        /// <param name="start">The start<see cref="int"/>.</param>
        /// <returns>The <see cref="double"/>.</returns>
        internal override double TranslateBytesToReading(byte[] rawBytes, int start)
        {
            // Big-endian 16-bit two's complement; e.g. 0xFFFF becomes -1 and reads about -0.00238.
            var bits = (rawBytes[start] << 8) + rawBytes[start + 1];
            if (rawBytes[start].BitTest(7))
            {
                bits -= 65536;
            }
            return (2500) * (bits / 1048575.0);
        }

        /// <summary>
        /// Translates the reading to bytes.
        /// </summary>
        /// <param name="rawBytes">The rawBytes<see cref="byte[]"/>.</param>
        /// <param name="reading">The reading<see cref="double"/>.</param>
        /// <param name="start">The start<see cref="int"/>.</param>
        /// <returns>The <see cref="byte[]"/>.</returns>
        internal override byte[] TranslateReadingToBytes(byte[] rawBytes, double reading, int start)
        {
            // Inverse of the read scaling; the result is clamped to a signed 16-bit range, so
            // 32767 corresponds to about 78.12.
            double loopReading = 1048575.0 * (reading / 2500);

            if (reading < 0)
            {
                if (loopReading - 1 < -32768.0)
                {
                    loopReading = -32768.0;
                }
            }
            else
            {
                if (loopReading > 32767.0)
                {
                    loopReading = 32767.0;
                }
            }

            // Negative values shift arithmetically, so the byte casts store the two's complement
            // form in big-endian order.
            int mvs = (int)Math.Round(loopReading);
            rawBytes[start] = (byte)(mvs >> 8);
            rawBytes[start + 1] = (byte)mvs;
            return rawBytes;
        }

        #endregion Internal Methods
    }
}
