using System;
using System.Globalization;
using System.Windows.Data;

namespace LORRIRIA.Printing
{
    /// <summary>
    /// Formats a calibration date for printing, or the "Never" text when the date was never set.
    /// </summary>
    internal sealed class CalDateToStringConverter : IValueConverter
    {
        private static readonly CalDateToStringConverter instance = new CalDateToStringConverter();

        public static CalDateToStringConverter Instance
        {
            get { return instance; }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is DateTime))
                return Properties.Resources.Never;

            DateTime calibrationDate = (DateTime)value;

            // Both the library epoch and the minimum UTC value mean the date was never set.
            if (calibrationDate.ToUniversalTime() == VelleNix.Extensions.MTEPOCH ||
                calibrationDate.ToUniversalTime() == MTCommon.Extensions.DateTimeExtensions.MinValueUTC)
            {
                return Properties.Resources.Never;
            }

            return calibrationDate.ToString(Helpers.GetShortDateFormat());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
