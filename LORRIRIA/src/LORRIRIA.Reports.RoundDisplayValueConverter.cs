/*
 * Formats a number rounded to the nearest multiple of a step for a multi-binding, giving back the
 * raw first value unchanged when either number fails to parse.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace LORRIRIA
{
    public sealed class RoundDisplayValueConverter : IMultiValueConverter
    {
        private static readonly RoundDisplayValueConverter instance = new RoundDisplayValueConverter();
        public static RoundDisplayValueConverter Instance => instance; 

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The first value is the number and the second is the step, and both are parsed from
            // their string form.
            if (!double.TryParse(values[0]?.ToString(), out double valueToFormat) || !double.TryParse(values[1]?.ToString(), out double roundTo))
            {
                // bail
                return values[0];
            }
            // The third value is the format string; for example, 7.3 with step 0.5 gives 14.6,
            // which rounds to 15 and shows as 7.5.
            return string.Format(values[2].ToString(), Math.Round(valueToFormat / roundTo) * roundTo);          
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
