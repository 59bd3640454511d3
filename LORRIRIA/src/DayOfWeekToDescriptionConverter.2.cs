/*
 * Turns a day-of-week value into its description through the GetDayOfWeekDescription extension,
 * for one-way bindings that reach it through the shared Instance.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace LORRIRIA
{
    /// <summary>
    /// Converts a DateTime instance into the day of week
    /// </summary>
    public sealed class DayOfWeekToDescriptionConverter : IValueConverter
    {
        private static readonly DayOfWeekToDescriptionConverter instance = new DayOfWeekToDescriptionConverter();
        public static DayOfWeekToDescriptionConverter Instance
        {
            get { return instance; }
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            DayOfWeek dow;
            // Parsing the value's text accepts a DayOfWeek, its name such as "Monday", or a number
            // such as "1"; text that does not parse is shown as it is.
            if (!Enum.TryParse(value.ToString(), out dow))
            {
                return value.ToString();
            }
            return dow.GetDayOfWeekDescription();
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Converting back is not supported, so a two-way binding through this converter
            // throws.
            throw new NotImplementedException();
        }
    }
}
