/*
 * WPF value converters that turn a DateTime into display text, using format strings fetched from
 * Helpers at the moment of conversion. Each converter keeps no state and exposes one shared
 * instance through a static Instance property. The long-time and short-date converters pass any
 * non-DateTime value through unchanged. DateTimeToStringConverter replaces such values with
 * gb.A(1023688830), and DateToStringConverter requires a DateTime. Only DateTimeToStringConverter
 * accepts a write back, and it returns the value untouched.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace LORRIRIA
{
    public sealed class DateTimeToLongTimeConverter : IValueConverter
    {
        /// <summary>
        /// Created once when the type is first used; since the converter holds no fields of its
        /// own, one instance can serve any number of bindings at once.
        /// </summary>
        static readonly DateTimeToLongTimeConverter instance = new DateTimeToLongTimeConverter();

        public static DateTimeToLongTimeConverter Instance
        {
            get { return instance; }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or any other non-DateTime value is returned as it came, so a null source shows
            // as null rather than raising an error.
            if (!(value is DateTime))
                return value;

            // The format comes from Helpers on each call, so a change in what GetTimeFormat
            // returns shows on the next conversion, without a new converter.
            return ((DateTime)value).ToString(Helpers.GetTimeFormat());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only: a two-way binding that tries to push text back to the source throws
            // NotSupportedException here.
            throw new NotSupportedException();
        }
    }

    public sealed class DateTimeToShortDateConverter : IValueConverter
    {
        static readonly DateTimeToShortDateConverter instance = new DateTimeToShortDateConverter();

        public static DateTimeToShortDateConverter Instance
        {
            get { return instance; }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Same pass-through rule as the long-time converter: anything that is not a DateTime,
            // null included, is returned unchanged.
            if (!(value is DateTime))
                return value;

            return ((DateTime)value).ToString(Helpers.GetShortDateFormat());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public sealed class DateTimeToStringConverter : IValueConverter
    {
        static readonly DateTimeToStringConverter instance = new DateTimeToStringConverter();

        public static DateTimeToStringConverter Instance
        {
            get { return instance; }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Non-DateTime input, including null, is not passed through but replaced by the result
            // of gb.A(1023688830).
            if (!(value is DateTime))
                return gb.A(1023688830);

            DateTime dt = (DateTime)value;
            // Both extremes count as no date and get the same replacement; for example
            // default(DateTime) equals MinValue and is replaced, not formatted.
            if ((dt == DateTime.MinValue) ||
                (dt == DateTime.MaxValue))
                return gb.A(1023688830);

            return dt.ToString(Helpers.GetDateTimeFormat());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The displayed string is handed back as is, not parsed, so the source receives
            // whatever text the target holds.
            return value;
        }
    }

    public sealed class DateToStringConverter : IValueConverter
    {
        static readonly DateToStringConverter instance = new DateToStringConverter();

        public static DateToStringConverter Instance
        {
            get { return instance; }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxed with no type check, so the bound source has to supply a DateTime; unlike
            // DateTimeToStringConverter, only MinValue is replaced here and MaxValue is formatted.
            DateTime dt = (DateTime)value;
            if (dt == DateTime.MinValue)
                return gb.A(1023688830);

            return dt.ToString(Helpers.GetDateTimeFormat());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Write back is refused with NotSupportedException, so bindings using this converter
            // must be one-way.
            throw new NotSupportedException();
        }
    }    
}
