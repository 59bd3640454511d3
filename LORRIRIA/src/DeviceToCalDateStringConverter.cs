/*
 * Turns a bound device into the text of its last calibration date. It gives "N/A" when there is no
 * device or the device needs no calibration, and the Never resource when the date in UTC equals
 * either sentinel value. Otherwise it gives the date in the app's short date format.
 */
using System;
using System.Windows.Data;
using VelleNix;
using MTCommon.Extensions;

namespace LORRIRIA
{
    internal sealed class DeviceToCalDateStringConverter : IValueConverter
    {
        private static readonly DeviceToCalDateStringConverter instance = new DeviceToCalDateStringConverter();

        public static DeviceToCalDateStringConverter Instance
        {
            get { return instance; }
        }

        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return "N/A";

            // The cast throws if the bound value is not a Device.
            Device d = (Device)value;
            if (!d.Features.RequiresCalibration)
                return "N/A";

            DateTime calDate = d.CalibrationDate;
            if (calDate.ToUniversalTime() == VelleNix.Extensions.MTEPOCH || calDate.ToUniversalTime() == DateTimeExtensions.MinValueUTC)
                return Properties.Resources.Never;
            else
                return calDate.ToString(Helpers.GetShortDateFormat());
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
