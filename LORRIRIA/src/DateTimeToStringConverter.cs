/*
 * Formats a DateTime with the combined date-and-time format from Helpers.GetDateTimeFormat,
 * showing the localized not-applicable text when there is no real date.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace LORRIRIA
{
    /// <summary>
    /// Converts a DateTime instance into formatted time and date
    /// </summary>
    public sealed class DateTimeToStringConverter : IValueConverter
    {
        private static readonly DateTimeToStringConverter instance = new DateTimeToStringConverter();
        public static DateTimeToStringConverter Instance
        {
            get { return instance; }
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Non-DateTime values, including null, also show the not-applicable text rather than
            // being passed through.
            if (!(value is DateTime))
            {
                return LORRIRIA.Properties.Resources.Not_Applicable;
            }
            DateTime date = (DateTime)value;
            // MinValue and MaxValue mark a missing date, so they show the not-applicable text
            // instead of a year such as 0001 or 9999.
            if (date == DateTime.MinValue || date == DateTime.MaxValue)
            {
                return LORRIRIA.Properties.Resources.Not_Applicable;
            }
            return date.ToString(Helpers.GetDateTimeFormat());
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returns the input unchanged, so a two-way binding gets back the display string, not
            // a DateTime.
            return value;
        }
    }
}
