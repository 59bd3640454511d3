using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace LORRIRIA
{
    /// <summary>
    /// Converts null to a Visibility value
    /// </summary>
    public sealed partial class NullToVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// The converter holds no state, so one shared instance serves every binding.
        /// </summary>
        private static readonly NullToVisibilityConverter instance = new NullToVisibilityConverter();

        public static NullToVisibilityConverter Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Called to convert a value
        /// </summary>
        /// <param name= "value" >Value to convert</param>
        /// <param name="targetType">Target type</param>
        /// <param name="parameter">Conversion parameter</param>
        /// <param name="culture">Culture info to use</param>
        /// <returns>Visibility</returns>
        public object Convert(object value, Type targetType,
        object parameter, CultureInfo culture)
        {
            Visibility nullResult;
            Visibility nonNullResult;

            bool showWhenNull;

            // A missing or unparsable parameter counts as false, so the default is to show the
            // element only when the value is present. Both a bool and a string such as "True"
            // parse.
            if (parameter == null || !bool.TryParse(parameter.ToString(), out showWhenNull))
                showWhenNull = false;

            if (showWhenNull == true)
            {
                nullResult = Visibility.Visible;
                // Collapsed rather than Hidden, so a hidden element also gives up its layout
                // space.
                nonNullResult = Visibility.Collapsed;
            }
            else
            {
                nonNullResult = Visibility.Visible;
                nullResult = Visibility.Collapsed;
            }

            // With parameter true, a null value gives Visible; with false, it gives Collapsed.
            return value == null ? nullResult : nonNullResult;
        }
    }
}
