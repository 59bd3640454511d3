/*
 * One-way value converter that turns a long holding a UTC binary date into text in the app's
 * date-time format; ConvertBack returns its input unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using MTCommon.Extensions;

namespace LORRIRIA
{
    public sealed class LongDateConverter : IValueConverter
    {
        private static readonly LongDateConverter instance = new LongDateConverter();

        public static LongDateConverter Instance
        {
            get { return instance; }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value is unboxed straight to long, so null throws NullReferenceException and a
            // boxed int throws InvalidCastException.
            return ((long)value).FromUTCBinary().ToString(Helpers.GetDateTimeFormat());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
