/*
 * One-way WPF converter that returns the runtime Type of the bound value; its private constructor
 * leaves Instance as the only object.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace LORRIRIA
{
    /// <summary>
    /// Converts a value to the type of that object
    /// </summary>
    public sealed class ObjectToTypeConverter : IValueConverter
    {
        private static readonly ObjectToTypeConverter instance = new ObjectToTypeConverter();

        private ObjectToTypeConverter() { }

        public static ObjectToTypeConverter Instance
        {
            get
            {
                return instance;
            }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns the runtime type, not the declared one, so a boxed int gives System.Int32;
            // null gives null instead of throwing.
            return value != null ? value.GetType() : null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
