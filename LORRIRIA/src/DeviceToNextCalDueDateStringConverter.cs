/*
 * Turns a bound device into the text of its next calibration due date, taken as one year after the
 * last calibration date. It gives "N/A" when there is no device or the device needs no
 * calibration.
 */
using System;
using System.Windows.Data;
using VelleNix;

namespace LORRIRIA
{
    internal sealed class DeviceToNextCalDueDateStringConverter : IValueConverter
    {
        private static readonly DeviceToNextCalDueDateStringConverter instance = new DeviceToNextCalDueDateStringConverter();

        public static DeviceToNextCalDueDateStringConverter Instance
        {
            get { return instance; }
        }

        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if(value == null)
                return "N/A";

            Device d = (Device)value;
            if(!d.Features.RequiresCalibration)
                return "N/A";

            DateTime calDate = d.CalibrationDate;
            // An epoch-sentinel calibration date shows the Required resource; otherwise a date of
            // 15 March shows 15 March of the next year, and 29 February moves to 28 February.
            if (calDate == VelleNix.Extensions.MTEPOCH)
                return Properties.Resources.Required;
            else
                return calDate.AddYears(1).ToString(Helpers.GetShortDateFormat());
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
