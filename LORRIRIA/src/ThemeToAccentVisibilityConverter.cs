/*
 * Shows accent-related elements only for themes that have accents. A theme name whose text exactly
 * matches an entry of themesWithAccents gives Visible, and anything else, including null, gives
 * Collapsed.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace LORRIRIA
{
    public sealed class ThemeToAccentVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Matching uses default string equality, which is ordinal and case-sensitive, so "metro"
        /// collapses. A new theme with accents must be listed here.
        /// </summary>
        private static readonly string[] themesWithAccents = new[]
        {
            "Metro",
            "ClassicLight"
        };

        private static readonly ThemeToAccentVisibilityConverter instance = new ThemeToAccentVisibilityConverter();
        
        public static ThemeToAccentVisibilityConverter Instance
        {
            get { return instance; }
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value == null || !themesWithAccents.Contains(value.ToString()) ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only one-way bindings are supported.
            throw new NotSupportedException();
        }
    }
}
