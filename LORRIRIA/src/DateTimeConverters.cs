/*
 * Formats DateTime values for WPF bindings using formats from Helpers, with one shared static
 * Instance per converter. The converters differ in how they treat other input. The long time and
 * short date converters pass any non-DateTime value through unchanged. DateTimeToStringConverter
 * turns non-dates, MinValue and MaxValue into an empty string. DateToStringConverter casts without
 * checking and blanks only MinValue. Only DateTimeToStringConverter has a ConvertBack that returns
 * a value; the others throw NotSupportedException.
 */
namespace LORRIRIA {
    using System;
    using System.Windows.Data;

    public sealed class DateTimeToLongTimeConverter : IValueConverter {
        private static readonly DateTimeToLongTimeConverter instance = new DateTimeToLongTimeConverter();
        public static DateTimeToLongTimeConverter Instance {
            get {
                return DateTimeToLongTimeConverter.instance;
            }
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            // Null or any other type is handed back as is, so the binding shows it however it
            // would without a converter.
            if(!(value is DateTime))
                return value;

            return ((DateTime)value).ToString(Helpers.GetTimeFormat());
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            // Limits this converter to one-way bindings, since writing a value back through it
            // throws.
            throw new NotSupportedException();
        }
    }

    public sealed class DateTimeToShortDateConverter : IValueConverter {
        private static readonly DateTimeToShortDateConverter instance = new DateTimeToShortDateConverter();
        public static DateTimeToShortDateConverter Instance {
            get {
                return DateTimeToShortDateConverter.instance;
            }
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            if(!(value is DateTime))
                return value;

            return ((DateTime)value).ToString(Helpers.GetShortDateFormat());
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            throw new NotSupportedException();
        }
    }

    public sealed class DateTimeToStringConverter : IValueConverter {
        private static readonly DateTimeToStringConverter instance = new DateTimeToStringConverter();
        public static DateTimeToStringConverter Instance {
            get {
                return DateTimeToStringConverter.instance;
            }
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            // Null or a non-date gives an empty string rather than passing the value through.
            if(!(value is DateTime))
                return "";

            DateTime tempDate = (DateTime)value;
            // Both extremes display blank, so a default(DateTime), which equals MinValue, shows
            // nothing.
            if(tempDate == DateTime.MinValue || tempDate == DateTime.MaxValue)
                return "";

            return tempDate.ToString(Helpers.GetDateTimeFormat());
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            // Returns the edited value unchanged, so the source receives the string itself, not a
            // parsed DateTime.
            return value;
        }
    }

    public sealed class DateToStringConverter : IValueConverter {
        private static readonly DateToStringConverter instance = new DateToStringConverter();
        public static DateToStringConverter Instance {
            get {
                return DateToStringConverter.instance;
            }
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            // The unboxing cast expects a boxed DateTime: null or any other type makes it throw
            // instead of falling through.
            DateTime tempValue = (DateTime)value;
            // Only MinValue is blanked here; MaxValue is formatted like any other date.
            if(tempValue == DateTime.MinValue)
                return "";

            return tempValue.ToString(Helpers.GetDateTimeFormat());
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            throw new NotSupportedException();
        }
    }
}
