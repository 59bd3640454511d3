/*
 * Reports whether a device's trigger features use barometric pressure as the trigger type, for
 * binding a bool in the UI. Conversion back is not supported.
 */
using VelleNix;
using VelleNix.Configuration;
using System;
using System.Windows.Data;

namespace Converters
{
    sealed class TriggerTypeConverter : IValueConverter
    {
        static readonly TriggerTypeConverter instance = new TriggerTypeConverter();

        public static TriggerTypeConverter Instance
        {
            get
            {
                return instance;
            }
        }

        public object Convert(object value, Type targetType, object parameter,
                          System.Globalization.CultureInfo culture)
        {

            // A value that is not Device.TriggerFeatures becomes null through as, and reading
            // TriggerType then throws NullReferenceException.
            return (value as Device.TriggerFeatures).TriggerType == Device.DeviceTriggerType.BarometricPressure;
        }
        public object ConvertBack(object value, Type targetType, object parameter,
                                  System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
