using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace LORRIRIA
{
    /// <summary>
    /// The inverse of BooleanToVisibilityConverter: true collapses the element, false shows it.
    /// </summary>
    public sealed class BooleanToVisibilityInverterConverter : IValueConverter
    {
        /// <summary>
        /// Null or non-bool input shows the element.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value is bool && (bool)value) ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// Both Hidden and Collapsed map back to true.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is Visibility && (Visibility)value != Visibility.Visible;
        }
    }
}
