/*
 * Turns a bound date into a Boolean that is true once the calibration due date that
 * ExtensionMethods.GetCalibrationDueDate derives from it falls on or before today.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Converters
{
    internal sealed class CalibrationDueConverter2 : IValueConverter
    {
        private static readonly CalibrationDueConverter2 instance
            = new CalibrationDueConverter2();

        public static CalibrationDueConverter2 Instance
        {
            get
            {
                return instance;
            }
        }

        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // DateTime.Today is midnight of the local date, so a due date with a time later today
            // compares as greater and gives false.
            return ExtensionMethods.GetCalibrationDueDate((DateTime)value)
                     <= DateTime.Today;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
