/*
 * Turns a device into the calibration-due text for the UI. The text is empty when there is no
 * device or the device does not need calibration, and it is the Required label when the
 * calibration date is unset. Otherwise it is the due date derived from the calibration date, in
 * the short date format. Conversion back is not supported.
 */
using System;
using System.Windows.Data;

using VelleNix;

namespace Converters
{
    sealed class CalibrationDueConverter : IValueConverter
    {
        static readonly CalibrationDueConverter instance = new CalibrationDueConverter();

        public static CalibrationDueConverter Instance
        {
            get { return instance; }
        }
        #region CalibrationExpiration Converter

        public object Convert(object value, System.Type targetType, object parameter,
                          System.Globalization.CultureInfo culture)
        {
            #region Null check
            if (value == null)
                return "";
            #endregion
            #region Calibration Check
            // A non-null value that is not a Device makes this cast throw InvalidCastException.
            VelleNix.Device device = (Device)value;
            if (!device.Features.RequiresCalibration)
                return "";
            System.DateTime calDate = device.CalibrationDate;
            #endregion
            #region Handle Calibration Date Type
            // MTEPOCH (in UTC or local time) or the minimum date stands for a calibration date that has not been set.
            if (calDate == VelleNix.Extensions.MTEPOCH
                || calDate == VelleNix.Extensions.MTEPOCH.ToLocalTime()
                || calDate == System.DateTime.MinValue)
            {
                return LORRIRIA.Properties.Resources.Required;
            }
            else
            {
                // The shown date comes from ExtensionMethods.GetCalibrationDueDate, not from
                // calDate itself.
                return ExtensionMethods.GetCalibrationDueDate(calDate).ToString(LORRIRIA.Helpers.GetShortDateFormat());
            }
            #endregion
        }
        public object ConvertBack(object value, System.Type targetType, object parameter,
                                  System.Globalization.CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }



        #endregion
    }
}
