/*
 * Turns an AlarmTypes value into a bool for one-way bindings: true for any value other than
 * AlarmTypes.None. The shared Instance is meant to be referenced statically from XAML, so no new
 * converter is created per binding.
 */
using AlarmTypes = VelleNix.Device.AlarmTypes;
using System;
using System.Windows.Data;

namespace LORRIRIA
{
    public sealed class HasAlarmToBoolConverter : IValueConverter
    {
        static readonly HasAlarmToBoolConverter instance = new HasAlarmToBoolConverter();

        public static HasAlarmToBoolConverter Instance => instance;

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Unboxes straight to AlarmTypes, so a null or non-AlarmTypes value throws instead of
            // converting.
            return (AlarmTypes)value != AlarmTypes.None;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return new NotImplementedException();
        }
    }
}
