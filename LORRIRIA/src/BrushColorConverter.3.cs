/*
 * Converts a Color into a new SolidColorBrush and converts back to the Color. A single shared
 * instance is exposed for use from markup.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace LORRIRIA
{
    [ValueConversion(typeof(Color), typeof(SolidColorBrush))]
    public sealed class BrushColorConverter : IValueConverter
    {
        private static readonly BrushColorConverter instance
            = new BrushColorConverter();

        public static BrushColorConverter Instance
        {
            get { return instance; }
        }

        public object Convert(object value,
                              Type targetType,
                              object parameter,
                              System.Globalization.CultureInfo culture)
        {
            // Each call creates a new brush, and a value that is not a boxed Color throws an
            // invalid cast.
            return new SolidColorBrush((Color)value);
        }

        public object ConvertBack(object value,
                                  Type targetType,
                                  object parameter,
                                  System.Globalization.CultureInfo culture)
        {
            // Only the Color is returned, so the brush's separate Opacity setting is lost.
            return ((SolidColorBrush)value).Color;
        }
    }
}
