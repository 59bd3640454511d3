/*
 * Returns a copy of a SolidColorBrush with its opacity set from the converter parameter, leaving
 * the source brush unchanged.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace LORRIRIA
{
    public sealed class BrushToOpaqueBrushConverter : IValueConverter
    {
        private static readonly BrushToOpaqueBrushConverter instance = new BrushToOpaqueBrushConverter();

        public static BrushToOpaqueBrushConverter Instance
        {
            get { return instance; }
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var brush = value as SolidColorBrush;
            // A parameter of "0.5" gives opacity 0.5; a missing parameter converts to 0 and, like
            // an explicit 0, means fully opaque (1.0).
            double paramDouble = System.Convert.ToDouble(parameter);
            double opacity = (paramDouble != 0) ? paramDouble : 1.0;

            // The brush is cloned so that a shared or frozen source brush keeps its own opacity.
            System.Windows.Media.SolidColorBrush newBrush = brush.Clone();
            newBrush.Opacity = opacity;
            return newBrush;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
