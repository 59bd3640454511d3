using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;

namespace LORRIRIA
{
    /// <summary>
    /// Converts isShown bool to Yes or No.
    /// </summary>
    internal sealed class BoolToYesNoConverter : IValueConverter
    {
        /// <summary>
        /// Singleton object.
        /// </summary>
        private static readonly BoolToYesNoConverter _Instance = new BoolToYesNoConverter();

        /// <summary>
        /// Gets singleton instance of this class.
        /// </summary>
        public static BoolToYesNoConverter Instance { get { return _Instance; } }

        /// <summary>
        /// Converts isShown bool to Yes or No.
        /// </summary>
        /// <param name="value">Bool value of isShown.</param>
        /// <returns>Yes or No, depending on vlaue of isShown bool.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null gives No. A boxed value that is not a bool throws on the cast.
            return (((bool?)value).GetValueOrDefault()) ? LORRIRIA.Properties.Resources.Yes : LORRIRIA.Properties.Resources.No;
        }

        /// <summary>
        /// One-way only; ConvertBack always throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

    }

}
