/*
 * Value converter that turns a CultureInfo into its native name in title case, using that
 * culture's own casing rules; any other value converts to null.
 */
using System;
using System.Globalization;

namespace LORRIRIA
{
    public sealed class CultureNameConverter : System.Windows.Data.IValueConverter
    {
        private static readonly CultureNameConverter instance = new CultureNameConverter();

        public static CultureNameConverter Instance
        {
            get
            {
                return instance;
            }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var cultureInfo = value as CultureInfo;
            if (cultureInfo != null)
            {
                // For example a native name "français (France)" becomes "Français (France)".
                return cultureInfo.TextInfo.ToTitleCase(cultureInfo.NativeName);
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Conversion is one-way; binding back to the source throws.
            throw new NotImplementedException();
        }
    }
}
