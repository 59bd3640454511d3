/*
 * Maps a bound value to Visibility: Collapsed when the value is null or its ToString text is empty
 * or whitespace, and Visible otherwise. Only Convert is supported.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace LORRIRIA
{
    public sealed class StringToVisibilityConverter : IValueConverter
    {
        private static readonly StringToVisibilityConverter instance = new StringToVisibilityConverter();
        
        public static StringToVisibilityConverter Instance
        {
            get { return instance; }
        }
        

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Collapsed, not Hidden, so an empty value also frees its layout space. For example, "
            // " collapses and "0" shows.
            return value == null || string.IsNullOrWhiteSpace(value.ToString()) ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
