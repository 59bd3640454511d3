/*
 * WPF value converter that shows a zero TimeSpan or a zero double as an empty string and passes
 * every other value through unchanged, with one shared instance for bindings.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace LORRIRIA
{
    public sealed partial class ZeroToEmptyValueConverter : IValueConverter
    {
        private static readonly ZeroToEmptyValueConverter instance = new ZeroToEmptyValueConverter();

        public static ZeroToEmptyValueConverter Instance { get { return instance; } }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // For example, TimeSpan.Zero or 0.0 gives "", but an int 0 passes through because only
            // TimeSpan and double are tested.
            if ((value is TimeSpan && ((TimeSpan)value).TotalMilliseconds == 0) || (value is double && double.Parse(value.ToString()) == 0))
            {
                return string.Empty;
            }

            return value;
        }
    }
}
