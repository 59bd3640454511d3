/*
 * WPF value converter that turns a System.Drawing.Color into a System.Windows.Media.Color and back
 * again by copying the alpha, red, green and blue bytes.
 */
namespace LORRIRIA
{
    using System;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Media;
    using System.Windows.Controls;
    using System.Globalization;
    using System.Drawing;

    /// <summary>
    /// The attribute only states the source and target types for tools; the conversion itself does
    /// not check targetType.
    /// </summary>
    [ValueConversion(typeof(System.Drawing.Color), typeof(System.Windows.Media.Color))]
    public sealed class DColorToMColorConverter : IValueConverter
    {
        /// <summary>
        /// A single shared instance is enough because the converter keeps no state.
        /// </summary>
        private static readonly DColorToMColorConverter instance = new DColorToMColorConverter();
        public static DColorToMColorConverter Instance
        {
            get
            {
                return instance;
            }
        }
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A value that is not a boxed System.Drawing.Color makes the cast throw, and a null
            // value does too.
            System.Drawing.Color retVal = (System.Drawing.Color)value;
            // The channels are copied one for one, so ARGB (255, 10, 20, 30) comes out as (255,
            // 10, 20, 30); any known-colour name is not carried over.
            return System.Windows.Media.Color.FromArgb(retVal.A, retVal.R, retVal.G, retVal.B);
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            System.Windows.Media.Color retVal = (System.Windows.Media.Color)value;
            return System.Drawing.Color.FromArgb(retVal.A, retVal.R, retVal.G, retVal.B);
        }   
    }

}
