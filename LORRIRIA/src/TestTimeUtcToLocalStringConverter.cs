/*
 * Formats a UTC timestamp for display in local time, using the application's date-time format, and
 * shows the Never resource for an unset time.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace LORRIRIA
{
    /// <summary>
    /// Converts a UTC DateTime to a formatted string in local time.
    /// </summary>
    public sealed class TestTimeUtcToLocalStringConverter : IValueConverter
    {
        private static readonly TestTimeUtcToLocalStringConverter instance = new TestTimeUtcToLocalStringConverter();

        public static TestTimeUtcToLocalStringConverter Instance
        {
            get { return instance; }
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any non-DateTime value, including null, yields null.
            if (!(value is DateTime))
                return null;
            DateTime dateTime = (DateTime)value;
            // DateTime.MinValue is never converted. ToLocalTime leaves Local values unchanged and
            // treats Unspecified ones as UTC. The format string comes from
            // Helpers.GetDateTimeFormat.
            return dateTime == DateTime.MinValue ? LORRIRIA.Properties.Resources.Never : dateTime.ToLocalTime().ToString(Helpers.GetDateTimeFormat());
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
