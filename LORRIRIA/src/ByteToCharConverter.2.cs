using System;
using System.Globalization;
using System.Windows.Data;

namespace LORRIRIA
{
    /// <summary>
    /// Converts byte into ascii char.
    /// </summary>
    public class ByteToCharConverter : IValueConverter
    {
        private static ByteToCharConverter _instance = new ByteToCharConverter();

        /// <summary>
        /// Gets single instance of this class.
        /// </summary>
        public static ByteToCharConverter Instance { get { return _instance; } }

        /// <summary>
        /// Converts value into asci char, represented as a string.
        /// </summary>
        /// <param name="value">Byte value.</param>
        /// <returns>Value converted to char, represented as a string.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boxed byte. The character is wrapped in braces, for example 65
            // gives "{A}".
            return string.Format("{{{0}}}", (char)(byte)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
