/*
 * Converts a DateTime to true when it equals MTEPOCH or MinValueUTC once converted to UTC, and to
 * false otherwise; converting back is not supported.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Windows.Data;
using VelleNix;

namespace LORRIRIA
{
    public sealed class MTDateToBoolConverter : IValueConverter
    {
        private static readonly MTDateToBoolConverter instance = new MTDateToBoolConverter();

        public static MTDateToBoolConverter Instance
        {
            get { return instance; }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            DateTime dt = (DateTime)value;
            // ToUniversalTime treats an Unspecified kind as local time, which can shift the value
            // by the local offset; an attached debugger breaks on such values.
            if (dt.Kind == DateTimeKind.Unspecified && Debugger.IsAttached) Debugger.Break();
            return dt.ToUniversalTime() == Extensions.MTEPOCH || dt.ToUniversalTime() == MTCommon.Extensions.DateTimeExtensions.MinValueUTC;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
