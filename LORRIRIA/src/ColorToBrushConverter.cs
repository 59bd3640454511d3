/*
 * Converts System.Drawing colors to WPF solid brushes and back by copying the alpha, red, green
 * and blue bytes unchanged. One shared static instance serves all bindings.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Windows.Media;

namespace LORRIRIA
{
    [ValueConversion(typeof(System.Drawing.Color), typeof(SolidColorBrush))]
    public sealed class ColorToBrushConverter : IValueConverter
    {
        private static readonly ColorToBrushConverter instance = new ColorToBrushConverter();

        public static ColorToBrushConverter Instance
        {
            get { return instance; }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // This is an unboxing cast, so a value that is not a System.Drawing.Color throws
            // instead of producing a brush.
            System.Drawing.Color color = (System.Drawing.Color)value;
            return new SolidColorBrush(System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a SolidColorBrush can be converted back; any other brush type fails this cast.
            System.Windows.Media.Color color = ((SolidColorBrush)value).Color;
            return System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
        }
    }
}
