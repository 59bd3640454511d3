using ActiproSoftware.Windows.Data;
using System;
using System.Globalization;
using System.Windows.Data;

namespace LORRIRIA 
{
    /// <summary>
    /// Converts a DayOfWeek format pattern to the culture-specific DayOfWeek.
    /// </summary>
    public sealed class CultureAwareDayOfWeekFormatPatternConverter : IValueConverter 
    {
        // This class implements the Singleton pattern.
        // Using this pattern here lets you avoid creating more than
        // one instanceof the class.
        private static readonly CultureAwareDayOfWeekFormatPatternConverter instance = new CultureAwareDayOfWeekFormatPatternConverter();

        /// <summary>
        /// Gets the singleton instance of the converter.
        /// </summary>
        public static CultureAwareDayOfWeekFormatPatternConverter Instance 
        {
            get {
                return instance;
            }
        }

        /// <summary>
        /// A new Actipro DayOfWeekFormatPatternConverter is created on every call, and the value
        /// and parameter are passed to it unchanged.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) 
        {
            // The culture WPF passes in is ignored; the day name follows the language chosen
            // through LocalizeDictionary, so it changes with the interface language rather than
            // the thread culture.
            return new DayOfWeekFormatPatternConverter().Convert(value, targetType, parameter, WPFLocalizeExtension.Engine.LocalizeDictionary.Instance.Culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) 
        {
            // Day names are display only; bindings must be one-way.
            throw new NotSupportedException();
        }
    }
}
