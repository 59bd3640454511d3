using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace MTCommon.Extensions
{
    /// <summary>
    /// Rounding to significant figures and the decimal scientific form (mantissa × 10^exponent)
    /// that device parameters are packed in.
    /// </summary>
    public static class MathExtensions
    {
        /// <summary>
        /// The exponent of the value in scientific notation: 1234 gives 3, 0.05 gives -2, 0 gives 0.
        /// </summary>
        public static int GetExponent(this double value)
        {
            if (value == 0 || double.IsNaN(value) || double.IsInfinity(value))
                return 0;

            int exponent = (int)Math.Floor(Math.Log10(Math.Abs(value)));
            // Log10 can land just beside an integer; keep the mantissa within [1, 10).
            double mantissa = Math.Abs(value) / Math.Pow(10, exponent);
            if (mantissa >= 10)
                exponent++;
            else if (mantissa < 1)
                exponent--;
            return exponent;
        }

        /// <summary>
        /// The mantissa of the value in scientific notation, with the value's sign and 1 &lt;= |mantissa| &lt; 10:
        /// 1234 gives 1.234, -0.05 gives -5. Zero gives 0.
        /// </summary>
        public static double GetMantissa(this double value)
        {
            if (value == 0 || double.IsNaN(value) || double.IsInfinity(value))
                return value;

            int exponent = value.GetExponent();
            return exponent >= 0 ? value / Math.Pow(10, exponent) : value * Math.Pow(10, -exponent);
        }

        /// <summary>
        /// The value rounded to <paramref name="significantDigits"/> significant figures (midpoints away from zero):
        /// 1234.5.Round(2) gives 1200, 0.012345.Round(3) gives 0.0123.
        /// </summary>
        public static double Round(this double value, int significantDigits)
        {
            if (value == 0 || double.IsNaN(value) || double.IsInfinity(value))
                return value;

            int shift = significantDigits - 1 - value.GetExponent();
            if (shift >= 0)
            {
                double scale = Math.Pow(10, shift);
                return Math.Round(value * scale, MidpointRounding.AwayFromZero) / scale;
            }
            else
            {
                double scale = Math.Pow(10, -shift);
                return Math.Round(value / scale, MidpointRounding.AwayFromZero) * scale;
            }
        }

        /// <summary>
        /// The value cut to 15 significant figures, dropping binary noise in the last digits:
        /// 25.100000000000001 gives 25.1, so values read back from a device compare equal to those written.
        /// </summary>
        public static double ForceRounding(this double value)
        {
            return double.Parse(value.ToString("G15", CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The value rounded to as many decimal places as <paramref name="step"/> has: with a
        /// step of 0.1, 20.04999 gives 20.0; with a step of 5, 12.7 gives 13.
        /// </summary>
        public static double RemoveExtraDigits(this double value, double step)
        {
            string text = ((decimal)step).ToString(CultureInfo.InvariantCulture);
            int point = text.IndexOf('.');
            int digits = point < 0 ? 0 : text.TrimEnd('0').Length - point - 1;
            return Math.Round(value, Math.Min(Math.Max(digits, 0), 15), MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// The remainder of value / divisor taken the mathematical way, never negative for a
        /// positive divisor: -1.Mod(3) gives 2.
        /// </summary>
        public static int Mod(this int value, int divisor)
        {
            return ((value % divisor) + divisor) % divisor;
        }

        /// <summary>
        /// The population standard deviation (the root of the mean squared distance from the
        /// mean); 0 for no values or one value.
        /// </summary>
        public static double StandardDeviation(this IEnumerable<double> values)
        {
            var list = values as IList<double> ?? values.ToList();
            if (list.Count == 0)
                return 0;

            double mean = list.Average();
            double sumOfSquares = list.Sum(v => (v - mean) * (v - mean));
            return Math.Sqrt(sumOfSquares / list.Count);
        }
    }
}
