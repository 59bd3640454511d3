/*
 * Multi-binding converter that turns a timestamp into time-delta text. values[0] is the timestamp
 * and values[1] is a TimeDeltaSyncObject whose GetTimeSpanString builds the text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using LORRIRIA.Reports.Grid;

namespace LORRIRIA
{
    public sealed class TimeDeltaConverter : IMultiValueConverter
    {
        private static readonly TimeDeltaConverter instance = new TimeDeltaConverter();

        public static TimeDeltaConverter Instance
        {
            get { return instance; }
        }

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            //Since we can't bind directly to a read-only property
            if (!(values[0] is DateTime))
                return null;

            DateTime timestamp = (DateTime)values[0];
            // A non-DateTime values[0] returns null before this point. values[1] is read with as,
            // so anything other than a TimeDeltaSyncObject, including null, throws at the call.
            return (values[1] as TimeDeltaSyncObject).GetTimeSpanString(timestamp);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
