using System;
using System.Globalization;
using System.Windows.Data;

using VelleNix;

using LORRIRIA.Properties;

namespace Converters
{
    /// <summary>
    /// Formats a device's calibration date for display, or a placeholder when there is no device or
    /// it needs no calibration.
    /// </summary>
    internal sealed class CalibrationDateConverter : IValueConverter
    {
        private static readonly CalibrationDateConverter instance
            = new CalibrationDateConverter();

        public static CalibrationDateConverter Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Converts a value from a device to a string representing the device's calibration date.
        /// </summary>
        /// <param name="value">device</param>
        /// <returns>Calibration date of the device (relative to localized time).  
        /// "Never" if the device calibration date is not set.</returns>
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return StringResolver.GetString(1311456885);
            }

            Device device = (Device)value;

            if (!device.Features.RequiresCalibration)
            {
                return StringResolver.GetString(1311456885);
            }

            DateTime calibrationDate = device.CalibrationDate;

            // Both the library epoch and the minimum UTC value mean the date was never set, so
            // either shows the "Never" text instead of a real date.
            if (calibrationDate.ToUniversalTime() == Extensions.MTEPOCH ||
                calibrationDate.ToUniversalTime() == MTCommon.Extensions.DateTimeExtensions.MinValueUTC)
            {
                return Resources.Never;
            }

            // The app's short date format is used rather than the binding culture's.
            return calibrationDate.ToString(LORRIRIA.Helpers.GetShortDateFormat());
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
