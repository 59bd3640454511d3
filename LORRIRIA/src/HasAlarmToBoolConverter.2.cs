/*
 * Turns an alarm value into a bool for WPF bindings. The result is true when any alarm bit is set
 * and false when the value is zero, and one shared instance is exposed through Instance.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace LORRIRIA
{
    public sealed class HasAlarmToBoolConverter : IValueConverter
    {
        private static readonly HasAlarmToBoolConverter instance = new HasAlarmToBoolConverter();

        public static HasAlarmToBoolConverter Instance => instance;

        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boxed AlarmTypes. A null or any other type fails this cast with
            // an exception.
            LORRIRIA.Reports.Alarms.AlarmTypes alarm = (LORRIRIA.Reports.Alarms.AlarmTypes)value;
            return alarm != 0;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            return new NotImplementedException();
        }
    }
}
