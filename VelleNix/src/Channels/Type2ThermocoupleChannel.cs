using MTCommon.Extensions;
using System;

namespace VelleNix.Channels
{
    /// <summary>
    /// This class handles special conversions for Type2 thermocouple channels.
    /// </summary>
    internal class Type2ThermocoupleChannel : ThermocoupleChannel
    {
        internal Type2ThermocoupleChannel()
            : base(Endianness.BigEndian, new CalCalcTwoPoint())
        {
        }

        /// <summary>
        /// Translates the bytes to a reading using the channel's conversion equation.
        /// </summary>
        internal override double TranslateBytesToReading(byte[] b, int offSet)
        {
            // The two bytes are big-endian, high byte first, giving 0 to 65535 counts.
            int readingCounts = (b[offSet] << 8) + b[offSet + 1];
            // When bit 7 of the high byte is set, the word is a negative two's-complement value;
            // subtracting 65536 turns 0xFFFF into -1.
            if (b[offSet].BitTest(7))
            {
                readingCounts = readingCounts - 65536;
            }
            // Scales counts by 2500/1048575, so 32767 counts gives about 78.12 and -32768 gives
            // about -78.13.
            return 2500 * ((double)readingCounts / 1048575);
        }

        /// <summary>
        /// Translates a value to bytes.
        /// </summary>
        internal override byte[] TranslateReadingToBytes(byte[] b, double value, int offSet)
        {
            // This reverses the read scaling. Results outside the signed 16-bit range saturate, so
            // values beyond about ±78.1 come back as the end value.
            double convResult = 1048575 * (value / 2500);

            if (value < 0)
            {
                if (convResult - 1 < Int16.MinValue)
                    convResult = Int16.MinValue;
            }
            else if (convResult > Int16.MaxValue)
                convResult = Int16.MaxValue;

            // round
            int wordValue = (int)Math.Round(convResult);
            // turn into bytes
            b[offSet] = (byte)(wordValue >> 8 & 255);
            // Masking keeps the two's-complement low byte for negative words.
            b[offSet + 1] = (byte)(wordValue & 255);

            return b;
        }
    }
}
