using System;
using System.Globalization;
using System.Windows.Data;

namespace LORRIRIA.Printing
{
    /// <summary>
    /// Formats the calibration due date worked out from a calibration date, or the "Required"
    /// text when no calibration date was set.
    /// </summary>
    internal sealed class CalDueDateToStringConverter : IValueConverter
    {
        private static readonly CalDueDateToStringConverter instance = new CalDueDateToStringConverter();

        public static CalDueDateToStringConverter Instance
        {
            get { return instance; }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is DateTime))
                return string.Empty;

            DateTime calibrationDate = (DateTime)value;

            // MTEPOCH (in UTC or local time) or the minimum date stands for a calibration date that has not been set.
            if (calibrationDate == VelleNix.Extensions.MTEPOCH
                || calibrationDate == VelleNix.Extensions.MTEPOCH.ToLocalTime()
                || calibrationDate == DateTime.MinValue)
                return Properties.Resources.Required;

            return ExtensionMethods.GetCalibrationDueDate(calibrationDate).ToString(Helpers.GetShortDateFormat());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
