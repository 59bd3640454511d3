/*
 * Returns a copy of a SolidColorBrush whose opacity comes from the converter parameter, shared
 * through a single Instance.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace LORRIRIA
{
    /// <summary>
    /// Converts Brush to Brush with specified opacity.
    /// </summary>
    public sealed class BrushToOpaqueBrushConverter : IValueConverter
    {
        /// <summary>
        /// Instance of the BrushToOpaqueBrushConverter class.
        /// </summary>
        private static readonly BrushToOpaqueBrushConverter instance = new BrushToOpaqueBrushConverter();

        public static BrushToOpaqueBrushConverter Instance { get { return instance; } }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            double CONVERSION_OPACITY = 1;
            SolidColorBrush brush = value as SolidColorBrush;

            // A parameter of "0.5" gives half opacity; a null parameter converts to 0, and 0 keeps
            // the default of 1, so the copy is fully opaque.
            double paramOpacity = System.Convert.ToDouble(parameter);
            CONVERSION_OPACITY = paramOpacity == 0 ? CONVERSION_OPACITY : paramOpacity;

            // Working on a clone leaves the bound source brush unchanged; a clone of a frozen
            // brush is modifiable.
            SolidColorBrush convertedBrush = brush.Clone();
            convertedBrush.Opacity = CONVERSION_OPACITY; ;

            return convertedBrush;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
