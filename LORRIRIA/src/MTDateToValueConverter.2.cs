/*
 * Formats a DateTime for display: values equal to MTEPOCH or MinValueUTC, once converted to UTC,
 * show the Notset resource text. Any other value shows in the app's date-time format, followed by
 * a resolved string and the system time zone abbreviation.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Windows.Data;
using VelleNix;

namespace LORRIRIA
{
    public sealed class MTDateToValueConverter : IValueConverter
    {
        private static readonly MTDateToValueConverter instance = new MTDateToValueConverter();

        public static MTDateToValueConverter Instance
        {
            get { return instance; }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            DateTime dt = (DateTime)value;
            // ToUniversalTime reads an Unspecified kind as local, so the comparisons below can be
            // off by the local offset; an attached debugger breaks on it.
            if(dt.Kind == DateTimeKind.Unspecified && Debugger.IsAttached) Debugger.Break();
            if (dt.ToUniversalTime() == Extensions.MTEPOCH || dt.ToUniversalTime() == MTCommon.Extensions.DateTimeExtensions.MinValueUTC)
                return Properties.Resources.Notset;

            // The original dt is formatted here, not its UTC form used in the checks above.
            return dt.ToString(Helpers.GetDateTimeFormat()) + global::StringResolver.GetString(1311471737) + MTTimeZone.GetSystemTimezoneAbbreviation();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
