/*
 * Formats a long binding value as a short local date through the shared Instance, showing the
 * Never resource text when the value falls on the one sentinel day tested below.
 */
using MTCommon.Extensions;
using System;
using System.Globalization;
using System.Windows.Data;

namespace LORRIRIA
{
    public sealed class ShortDateConverter : IValueConverter
    {
        private static readonly ShortDateConverter instance = new ShortDateConverter();
        public static ShortDateConverter Instance => instance;
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boxed long; null or any other type throws at this unboxing cast.
            DateTime dateTimeValue = ((long)value).FromUTCBinary();
            if ((dateTimeValue.Day == 1) && (dateTimeValue.Month == 1) && (dateTimeValue.Year == 2000))
            {
                return Properties.Resources.Never;
            }
            return dateTimeValue.ToLocalTime().ToString(Helpers.GetShortDateFormat());
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
