/*
 * Formats a DateTime as a time using the format string from Helpers.GetTimeFormat, for one-way
 * bindings that reach it through the shared Instance.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace LORRIRIA
{
    /// <summary>
    /// Converts a DateTime object to a string reprsenting the time according to the app's time settings
    /// </summary>
    public sealed class DateTimeToLongTimeConverter : IValueConverter
    {
        private static readonly DateTimeToLongTimeConverter instance = new DateTimeToLongTimeConverter();
        public static DateTimeToLongTimeConverter Instance
        {
            get { return instance; }
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Values that are not DateTime, including null, pass through unchanged instead of
            // failing the cast below.
            if (!(value is DateTime))
            {
                return value;
            }

            return ((DateTime)value).ToString(Helpers.GetTimeFormat());
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Converting back is not supported, so a two-way binding through this converter
            // throws.
            throw new NotImplementedException();
        }
    }
}
