/*
 * Returns a copy of a solid brush whose Opacity is taken from the converter parameter, leaving the
 * source brush unchanged. A single shared instance is exposed for markup.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace LORRIRIA
{
    public sealed class BrushToOpaqueBrushConverter : IValueConverter
    {
        private static readonly BrushToOpaqueBrushConverter instance
                = new BrushToOpaqueBrushConverter();

        public static BrushToOpaqueBrushConverter Instance
        {
            get { return instance; }
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            double opacity;
            SolidColorBrush brush = (SolidColorBrush)(value as SolidColorBrush);
            // The parameter is parsed with the invariant culture, so "0.5" reads the same under
            // any UI culture. A null parameter gives 0.
            double param = System.Convert.ToDouble(parameter, System.Globalization.CultureInfo.InvariantCulture);
            // A parameter of zero, or no parameter at all, means fully opaque. For example, 0
            // gives 1.0 and 0.4 gives 0.4.
            if(0 == param)
            {
                opacity = 1.0;
            }
            else
            {
                opacity = param;
            }
            
            // Working on a clone leaves the input brush unmodified, even if it is frozen or
            // shared.
            SolidColorBrush newBrush = (SolidColorBrush)brush.Clone();
            newBrush.Opacity= opacity;
            return newBrush;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
