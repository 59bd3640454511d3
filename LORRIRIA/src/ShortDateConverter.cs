using MTCommon.Extensions;
using System;
using System.Globalization;
using System.Windows.Data;

namespace LORRIRIA
{

    /// <summary>
    /// Binding source must be a boxed long; null or any other type makes the unboxing cast throw.
    /// </summary>
    public sealed class ShortDateConverter : IValueConverter
    {
        private static readonly ShortDateConverter instance = new ShortDateConverter();

        /// <summary>
        /// This provides access to an instance of this class, which is a Singleton.
        /// </summary>
        public static ShortDateConverter Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// This method converts a value to another value before it is displayed.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>System.Object.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Value is a 64 bit DateTime binary value that needs to converted back
            // into a DateTime struct and then convert it to a date only string.
            DateTime date = ((long)value).FromUTCBinary();

            // 1 January 2000 marks an unset date. It is tested before ToLocalTime, so a time-zone
            // offset cannot push it onto 31 December and defeat the check.
            if (date.Day == 1 && date.Month == 1 && date.Year == 2000)
            {
                return LORRIRIA.Properties.Resources.Never;
            }

            // Only set dates reach here; they are shown in local time with the app's short date
            // pattern.
            return date.ToLocalTime().ToString(Helpers.GetShortDateFormat());
        }

        /// <summary>
        /// This method converts a value to another value after is being modified.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>System.Object.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }

    }
}
