/*
 * Two-way WPF converter between a Color and a SolidColorBrush, shared through a single Instance.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace LORRIRIA
{
    [ValueConversion(typeof(Color), typeof(SolidColorBrush))]
    public sealed class BrushColorConverter : IValueConverter
    {
        /// <summary>
        /// Instance of the BrushColorConverter class.
        /// </summary>
        private static readonly BrushColorConverter instance = new BrushColorConverter();

        public static BrushColorConverter Instance { get { return instance; } }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Builds a new brush on every call; a value that is not a Color throws on the cast.
            return new SolidColorBrush((Color)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Converts back by reading the brush's Color.
            return ((SolidColorBrush)value).Color;
        }
    }
}
