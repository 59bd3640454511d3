/*
 * Single-binding form of the time-delta text. The bound value is the timestamp, and the
 * TimeDeltaSyncObject comes from ConverterParameter; its GetTimeSpanString builds the text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using LORRIRIA.Reports.Grid;

namespace LORRIRIA
{
    public sealed class TimeDeltaSingleValueConverter : IValueConverter
    {
        private static readonly TimeDeltaSingleValueConverter instance = new TimeDeltaSingleValueConverter();

        public static TimeDeltaSingleValueConverter Instance
        {
            get { return instance; }
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            //Since we can't bind directly to a read-only property
            if (!(value is DateTime))
                return null;

            DateTime timestamp = (DateTime)value;
            // A non-DateTime value returns null first. A parameter that is not a
            // TimeDeltaSyncObject, including a missing one, throws at this call.
            return (parameter as TimeDeltaSyncObject).GetTimeSpanString(timestamp);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
