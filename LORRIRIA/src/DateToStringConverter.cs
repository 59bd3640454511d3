using System;
using System.Windows;
using System.Windows.Data;

namespace LORRIRIA
{
    /// <summary>
    /// Converts a DateTime instance into a string when binding to a textbox, important when using a textbox within a grid to show sort arrows on the column.
    /// </summary>
    public sealed class DateToStringConverter : IValueConverter
    {
        private static readonly DateToStringConverter instance = new DateToStringConverter();
        public static DateToStringConverter Instance
        {
            get { return instance; }
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a DateTime. Null or any other type throws at this cast.
            DateTime date = (DateTime)value;
            // Only MinValue counts as unset. MaxValue is formatted like any other date.
            if (date == System.DateTime.MinValue)
            {
                return LORRIRIA.Properties.Resources.Not_Applicable;
            }

            return date.ToString(Helpers.GetDateTimeFormat());
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
