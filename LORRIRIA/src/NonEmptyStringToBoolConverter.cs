/*
 * One-way WPF converter that reports whether the bound value's text contains any non-whitespace
 * character, shared through a single instance.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace LORRIRIA
{
    /// <summary>
    /// Converts a non-empty string to true; and an empty string or null to false;
    /// </summary>
    public sealed class NonEmptyStringToBoolConverter : IValueConverter
    {
        private static readonly NonEmptyStringToBoolConverter instance = new NonEmptyStringToBoolConverter();

        private NonEmptyStringToBoolConverter() { }

        public static NonEmptyStringToBoolConverter Instance
        {
            get
            {
                return instance;
            }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Whitespace counts as empty, so "  " gives false and "a" gives true. Non-strings go
            // through ToString, so a boxed 0 gives true.
            return value != null ? !String.IsNullOrWhiteSpace(value.ToString()) : false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Conversion back to a string is not supported.
            throw new NotSupportedException();
        }
    }
}
