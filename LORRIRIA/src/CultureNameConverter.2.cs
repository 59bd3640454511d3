using System;
using System.Globalization;
using System.Windows.Data;

namespace LORRIRIA 
{
    /// <summary>
    /// Converts a CultureInfo to its culture name.
    /// </summary>
    public sealed class CultureNameConverter : IValueConverter 
    {
        // This class implements the Singleton pattern.
        // Using this pattern here lets you avoid creating more than
        // one instanceof the class.
        private static readonly CultureNameConverter instance = new CultureNameConverter();

        /// <summary>
        /// Gets the singleton instance of the converter.
        /// </summary>
        public static CultureNameConverter Instance {
            get {
                return instance;
            }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) 
        {
            CultureInfo cultureInfo = value as CultureInfo;

            // Title casing uses the culture's own TextInfo, so the casing rules match the language
            // being named. Anything that is not a CultureInfo, including null, yields null.
            return cultureInfo == null ? (object)null : (object)cultureInfo.TextInfo.ToTitleCase(cultureInfo.NativeName);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) 
        {
            // Only a display name is produced, so there is nothing to convert back.
            throw new NotSupportedException();
        }
    }
}
