/*
 * Shows a byte as a one-character string; converting back is not supported.
 */
using System;
using System.Windows.Data;

namespace LORRIRIA
{
    public class ByteToCharConverter : IValueConverter
    {
        static ByteToCharConverter _instance = new ByteToCharConverter();

        public static ByteToCharConverter Instance
        {
            get { return _instance; }
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a boxed byte, and it maps to the character with that code, so 65
            // gives "A".
            return String.Format("{0}", (char)(byte)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
