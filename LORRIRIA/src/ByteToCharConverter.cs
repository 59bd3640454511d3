/*
 * Shows a byte as a single character by casting it to char, so 65 becomes "A". Conversion back is
 * not supported.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using VelleNix;

namespace LORRIRIA
{
    public class ByteToCharConverter : IValueConverter
    {
        static private ByteToCharConverter _instance = new ByteToCharConverter();
        static public ByteToCharConverter Instance
        {
            get { return _instance; }
        }

        public object Convert(object value,
                              Type targetType,
                              object parameter,
                              System.Globalization.CultureInfo culture)
        {
            // The value must be a boxed byte, because a boxed int fails the unboxing cast. Bytes
            // 128 to 255 map to the same UTF-16 code points.
            return string.Format("{0}", (char)(byte)value);
        }

        public object ConvertBack(object value,
                                  Type targetType,
                                  object parameter,
                                  System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
