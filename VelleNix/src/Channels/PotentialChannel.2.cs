using System;
using VelleNix.Units;
using SyleLio;
using SyleLio.Extensions;

namespace VelleNix.Channels
{
    /// <summary>
    /// Potential channel
    /// </summary>
    internal class PotentialChannel : Channel
    {
        #region Fields

        /// <summary>
        /// Zero means not yet computed.
        /// </summary>
        private int _bitRangeDivisor;

        #endregion Fields

        #region Constructors

        protected PotentialChannel(Endianness endianness, CalCalc calCalc, double range, double offset,
            string description)
            : base(endianness, calCalc, description)
        {
            ReferenceRange = range;
            ReferenceValue = offset;
            // A virtual call from the constructor runs an override before the derived constructor
            // body, so overrides must not depend on fields that body sets.
            InitializeProperties();
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// 2^(8 * Length), computed on first use and then cached. A later change to Length does not
        /// update it.
        /// </summary>
        protected int BitRangeDivisor
        {
            get
            {
                if (_bitRangeDivisor == 0)
                {
                    _bitRangeDivisor = 1 << Length * 8;
                }

                return _bitRangeDivisor;
            }
        }

        #endregion Properties

        #region Methods

        protected virtual void InitializeProperties()
        {
            Length = 2;
            SensorUnit = pHMillivolts.Instance;
            DisplayUnit = pH.Instance;
            AbsoluteRange = new Range(-2500, 2500);
            SensorRange = new Range(-1250, 1250);
            Resolution = 0.1;
        }

        /// <summary>
        /// Converts a series of bytes to a reading value.
        /// </summary>
        /// <param name="array">The array of bytes to be translated</param>
        /// <param name="index">The index to start at when translating bytes</param>
        /// <returns>An unformatted device reading</returns>
        internal override double TranslateBytesToReading(byte[] array, int index)
        {
            var value = new byte[Length];
            Array.Copy(array, index, value, 0, Length);
            // Big-endian input is reversed so both byte orders reach ToInt32 in the same order.
            if (Endianness == Endianness.BigEndian) Array.Reverse(value);
            var digit = value.ToInt32();
            // Maps counts 0..divisor onto -range..+range, then subtracts the offset. Example:
            // Length 2, range 1250, offset 0, digit 49152 gives 1250 * (1.5 - 1) = 625.
            return (ReferenceRange * (2.0 * digit / BitRangeDivisor - 1.0)) - ReferenceValue;
        }

        /// <summary>
        /// Converts an unformatted reading to a series of bytes and places them into a byte array
        /// </summary>
        /// <param name="array">The array to add the bytes to</param>
        /// <param name="value">The unformatted reading to be converted</param>
        /// <param name="index">The index in the array to start inserting bytes</param>
        /// <returns>An array of bytes of the translated reading</returns>
        internal override byte[] TranslateReadingToBytes(byte[] array, double value, int index)
        {
            var bytes = new byte[Length];
            // This inverts the read formula, and the result is clamped to 0..divisor-1 so it fits
            // in Length bytes.
            var digit = (int)Math.Round(BitRangeDivisor * ((value + ReferenceValue) / ReferenceRange + 1) / 2.0);
            var maxDigit = BitRangeDivisor - 1;
            if (digit < 0)
                digit = 0;
            else if (digit > maxDigit)
                digit = maxDigit;

            bytes = digit.ToByteArray(Length);

            if (Endianness == Endianness.BigEndian) Array.Reverse(bytes);
            Array.Copy(bytes, 0, array, index, Length);
            return array;
        }

        #endregion Methods
    }
}
