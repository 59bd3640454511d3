using System;

namespace VelleNix
{
    /// <summary>
    /// A range represents a series of numbers with a defined minimum and maximum value.
    /// </summary>
    public struct Range: IEquatable<Range>
    {
        //store the minimum values
        private double _min;
        //store the maximum vales
        private double _max;

        /// <summary>
        /// The minimum value of the range.
        /// </summary>
        public double Minimum
        {
            get { return _min; }
            set { _min = value; }
        }

        /// <summary>
        /// The maximum value of the range.
        /// </summary>
        public double Maximum
        {
            get { return _max; }
            set { _max = value; }
        }

        /// <summary>
        /// Gets the difference between the Maximum and Minimum ranges.
        /// </summary>
        public double ValRange
        {
            get { return (Maximum - Minimum); }
        }

        /// <summary>
        /// Creates an instance of Range with a Minimum and Maximum value.
        /// </summary>
        /// <param name="minimum">The lowest value of the Range.</param>
        /// <param name="maximum">The highest value of the Range.</param>
        public Range(double minimum, double maximum)
        {
            _min = minimum;
            _max = maximum;
        }

        /// <summary>
        /// Determines if two Ranges are equal.
        /// </summary>
        /// <param name="other">The Range to test.</param>
        /// <returns>True if the two Ranges are equal.</returns>
        public bool Equals(Range other)
        {
            // Uses exact double equality, so a range holding NaN never equals anything, including
            // itself.
            return Minimum == other.Minimum && Maximum == other.Maximum;
        }

        /// <summary>
        /// Determines if a specific object is equal to the current Range.
        /// </summary>
        /// <param name="obj">The object to test.</param>
        /// <returns>True if the object is a range and equal to the object.</returns>
        public override bool Equals(object obj)
        {
            return obj is Range && Equals((Range)obj);
        }

        /// <summary>
        /// Gets a hash code for the Range
        /// </summary>
        public override int GetHashCode()
        {
            // The XOR makes (a, b) and (b, a) hash the same, and any range with Minimum equal to
            // Maximum hashes to 0.
            return _min.GetHashCode() ^ _max.GetHashCode();
        }

        /// <summary>
        /// Determines if 2 ranges are equal.
        /// </summary>
        /// <param name="range1">The first value to compare.</param>
        /// <param name="range2">The second value to compare.</param>
        public static bool operator ==(Range range1, Range range2)
        {
            return range1.Equals(range2);
        }

        /// <summary>
        /// Determines if 2 ranges are not equal.
        /// </summary>
        /// <param name="range1">The first value to compare.</param>
        /// <param name="range2">The second value to compare.</param>
        public static bool operator !=(Range range1, Range range2)
        {
            return !range1.Equals(range2);
        }

        /// <summary>
        /// Offsets a Range by a specified quantity.
        /// </summary>
        /// <param name="range1">The range to offset.</param>
        /// <param name="offset">The amount to offset the range by.</param>
        /// <returns>The offset range.</returns>
        public static Range operator +(Range range1, double offset)
        {
            // Shifts both ends, so the width stays the same: (0, 50) + 10 gives (10, 60).
            return new Range(range1.Minimum + offset, range1.Maximum + offset);
        }

        /// <summary>
        /// Scales a Range by a specified multiplier.
        /// </summary>
        /// <param name="range">The range to scale.</param>
        /// <param name="multiplier">The amount to multiply the range by.</param>
        /// <returns>The scaled range.</returns>
        public static Range operator *(Range range, double multiplier)
        {
            // Scales both ends, so the width scales too: (0, 50) × 2 gives (0, 100). A negative
            // multiplier swaps which end is lower.
            return new Range(range.Minimum * multiplier, range.Maximum * multiplier);
        }

        /// <summary>
        /// Converts a Range to a double that represents the Maximum - Minimum.
        /// </summary>
        /// <param name="r">The Range to convert to a double value.</param>
        /// <returns>The difference between the Maximum and Minimum values of the rage.</returns>
        public static explicit operator double(Range r)
        {
            return r.ValRange;
        }

        /// <summary>
        /// Builds a string that represents the Range.
        /// </summary>
        /// <returns>The string representation of the range.</returns>
        public override string ToString()
        {
            // The numbers are formatted with the current culture, so the decimal separator depends
            // on the machine's locale.
            return "" + Minimum + " - " + Maximum;
        }
    }
}
