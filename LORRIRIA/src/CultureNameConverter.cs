/*
 * Turns a CultureInfo into its native name in title case, using that culture's own casing rules.
 * It is used through one shared instance, and converting back is not supported.
 */
namespace LORRIRIA
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    public sealed class CultureNameConverter : IValueConverter
    {
        private static readonly CultureNameConverter instance = new CultureNameConverter();

        private CultureNameConverter()
        {
        }

        public static CultureNameConverter Instance
        {
            get { return instance; }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any value that is not a CultureInfo, including null, yields null.
            CultureInfo ci = value as CultureInfo;
            if (ci == null)
            {
                return null;
            }

            // For example, a NativeName of "français (France)" becomes "Français (France)".
            return ci.TextInfo.ToTitleCase(ci.NativeName);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
