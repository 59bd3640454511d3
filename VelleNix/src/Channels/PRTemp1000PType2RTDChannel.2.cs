using System;
using VelleNix.Units;
using VelleNix.Helpers;

namespace VelleNix.Channels
{
    /// <summary>
    /// Two-byte big-endian RTD channel. The raw count is a resistance ratio against 10,000 ohms,
    /// scaled to 0x100000.
    /// </summary>
    internal class PRTemp1000PType2RTDChannel : Channel
    {
        #region Constructors

        /// <summary>
        /// Creates a new instance of the PRTemp1000PType2RTDChannel class.
        /// </summary>
        internal PRTemp1000PType2RTDChannel()
            : base(Endianness.BigEndian, new CalCalcTwoPoint(), "RTD")
        {
            Length = 2;
            HasRTD = true;
            SensorUnit = TemperatureC.Instance;
            DisplayUnit = TemperatureC.Instance;
            AbsoluteRange = new Range(-200, 850);
            SensorRange = new Range(-100, 260);
            Resolution = 0.05;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Converts a series of bytes to a reading value.
        /// </summary>
        /// <param name="array">The array of bytes to be translated.</param>
        /// <param name="index">The index to start at when translating bytes.</param>
        /// <returns>An unformatted device reading.</returns>
        internal override double TranslateBytesToReading(byte[] array, int index)
        {
            int mantissa = 0;

            mantissa = ((array[index] << 8) + array[index + 1]);

            // Inverts count = 0x100000 * R / (R + 10000). Counts never exceed 0xFFFF, so the
            // denominator stays positive. Example: count 32768 gives 10000 * 32768 / 1015808,
            // about 322.6 ohms.
            return (TempOhms.ToRtdTemp(((double)mantissa / (0x100000 - mantissa)) * 10000, -1));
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
            double resistance = Temperature.ToRtdResistance(value);
            int mantissa = 0;
            // This is the forward form of the read ratio. Resistances above about 667 ohms exceed
            // 0xFFFF and saturate.
            resistance = 0x100000 * (resistance / (resistance + 10_000));

            if (resistance > 0xFFFF)
            {
                resistance = 0xFFFF;
            }

            if (resistance < 0)
            {
                resistance = 0;
            }

            mantissa = (int)Math.Round(resistance);
            // High byte first, matching the big-endian read.
            array[index] = (byte)(mantissa >> 8);
            array[index + 1] = (byte)mantissa;

            return array;
        }

        #endregion Methods
    }
}
