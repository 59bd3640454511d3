/*
 * Converts a Color into a new SolidColorBrush and a SolidColorBrush back into its Color; the
 * shared Instance avoids creating a converter per binding.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace LORRIRIA
{
    [ValueConversion(typeof(System.Windows.Media.Color), typeof(System.Windows.Media.SolidColorBrush))]
    public sealed class BrushColorConverter : IValueConverter
    {
        private static readonly BrushColorConverter instance = new BrushColorConverter();

        public static BrushColorConverter Instance
        {
            get { return instance; }
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A new brush is made on each call; a value that is not a boxed Color throws, and null
            // throws on unboxing.
            return new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The brush's Color is returned unchanged, with its opacity ignored.
            return ((System.Windows.Media.SolidColorBrush)value).Color;
        }
    }
}
