using System;
using System.Globalization;
using System.Windows.Data;

using LORRIRIA.Properties;

namespace Converters
{
    /// <summary>
    /// Converts a boolean to a localized "Yes" or "No".
    /// </summary>
    internal sealed class YesNoConverter : IValueConverter
    {
        private static readonly YesNoConverter instance
            = new YesNoConverter();

        public static YesNoConverter Instance
        {
            get
            {
                return instance;
            }
        }
        /// <summary>
        /// Converts a boolean to a localized string.
        /// </summary>
        /// <param name="value">Boolean: true represents "Yes", false represents "No"</param>
        /// <returns>A localized string of "Yes" or "No" based on the boolean.</returns>
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // The nullable cast lets a null value through, while any non-Boolean type throws.
            if ((Boolean?)value == true)
            {
                return Resources.Yes;
            }

            return Resources.No;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
