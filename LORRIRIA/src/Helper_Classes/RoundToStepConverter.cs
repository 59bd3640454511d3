/*
 * A one-way WPF value converter, reached through a shared instance, that rounds a bound number to
 * the nearest multiple of the step passed as the converter parameter.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace LORRIRIA.Helper_Classes
{
    /// <summary>
    /// Rounds a numeric value to the nearest multiple of the step given as the converter parameter.
    /// </summary>
    internal sealed class RoundToStepConverter : IValueConverter
    {
        private static readonly RoundToStepConverter _instance = new RoundToStepConverter();

        public static RoundToStepConverter Instance
        {
            get
            {
                return _instance;
            }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double number = 0d;
            // Null values, or values whose text does not parse as a double, are returned
            // unchanged. A missing or unparsable step is handled the same way.
            if (value == null || !double.TryParse(value.ToString(), out number))
            {
                return value;
            }

            double step = 0d;
            if (parameter == null || !double.TryParse(parameter.ToString(), out step))
            {
                return value;
            }

            // Example: 7.3 with step 0.5 gives Math.Round(14.6) = 15, then 15 × 0.5 = 7.5.
            // Midpoints round to even, and a step of zero yields NaN.
            return Math.Round(number / step) * step;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
