using System;
using VelleNix.Units;
using MTCommon;
using MTCommon.Extensions;

namespace VelleNix.Channels
{
    /// <summary>
    /// Represents a potential channel.
    /// </summary>
    /// <seealso cref="VelleNix.Channels.Channel" />
    internal class PotentialChannel : Channel
    {
        internal PotentialChannel(Endianness endianness, CalCalc cal)
            : this(endianness, cal, 2500, 0.0, "pH")
        {
        }

        /// <summary>
        /// Subtype-driven channels call InitializeProperties themselves once their own fields are set.
        /// </summary>
        protected PotentialChannel(Endianness endianness, CalCalc cal, int subtype, string name)
            : base(endianness, cal, subtype, name)
        {
        }

        /// <summary>
        /// A value of 0 means the divisor has not been computed yet.
        /// </summary>
        private int bitRangeDivisorValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="PotentialChannel" /> class.
        /// </summary>
        /// <param name="endianness"></param>
        /// <param name="cal"></param>
        /// <param name="referenceRange">The reference range.</param>
        /// <param name="referenceValue">The reference value.</param>
        /// <param name="unit">The unit.</param>
        protected PotentialChannel(Endianness endianness, CalCalc cal, double referenceRange, double referenceValue, string unit)
            : base(endianness, cal, unit)
        {
            ReferenceRange = referenceRange;
            ReferenceValue = referenceValue;
            // This virtual call runs from the base constructor, so an override runs before the
            // derived constructor body.
            InitializeProperties();
        }

        /// <summary>
        /// Gets the bit range divisor.
        /// </summary>
        /// <value>
        /// The bit range divisor.
        /// </value>
        protected int BitRangeDivisor
        {
            get
            {
                // The divisor is computed once from Length and cached. A later change to Length
                // does not update it. With Length 2 the divisor is 65536. It only holds for Length
                // 1 to 3, because in C# an int shift of 32 wraps to a shift of 0.
                if (bitRangeDivisorValue == 0)
                {
                    bitRangeDivisorValue = 1 << (Length * 8);
                }

                return bitRangeDivisorValue;
            }
        }

        /// <summary>
        /// Initializes the properties.
        /// </summary>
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
        /// Translates the bytes to reading.
        /// </summary>
        /// <param name="buf">The data buffer.</param>
        /// <param name="start">The index of the start.</param>
        /// <returns>Value in reference unit.</returns>
        internal override double TranslateBytesToReading(byte[] buf, int start)
        {
            byte[] data = new byte[Length];
            Array.Copy(buf, start, data, 0, Length);
            // Big-endian data is reversed before conversion. TranslateReadingToBytes reverses it
            // the same way, so the two methods mirror each other.
            if (Endianness == Endianness.BigEndian)
            {
                Array.Reverse(data);
            }

            int rawCount = data.ToInt32();

            // Raw 0 maps to -ReferenceRange - ReferenceValue and half scale maps to
            // -ReferenceValue. For example, with a range of 2500, a value of 0 and Length 2, raw
            // 49152 gives 2500 * (1.5 - 1) = 1250.
            return (ReferenceRange * (((2.0 * rawCount) / BitRangeDivisor) - 1)) - ReferenceValue;
        }

        /// <summary>
        /// Translates the reading to bytes.
        /// </summary>
        /// <param name="buf">The buffer.</param>
        /// <param name="reading">The reading.</param>
        /// <param name="start">The index of the start.</param>
        /// <returns></returns>
        internal override byte[] TranslateReadingToBytes(byte[] buf, double reading, int start)
        {
            byte[] values = new byte[Length];
            // This is the inverse of the formula in TranslateBytesToReading.
            int count = (int)Math.Round(BitRangeDivisor * ((reading + ReferenceValue) / ReferenceRange + 1) / 2);

            // The count is clamped to 0 through BitRangeDivisor - 1 so it fits in Length bytes.
            int maxValue = BitRangeDivisor - 1;

            if (count < 0)
            {
                count = 0;
            }
            else if (count > maxValue)
            {
                count = maxValue;
            }

            values = count.ToByteArray(Length);

            if (Endianness == Endianness.BigEndian)
            {
                Array.Reverse(values);
            }
            Array.Copy(values, 0, buf, start, Length);

            return buf;
        }
    }
}
