/*
 * Value converter that runs the day-of-week format pattern conversion from ActiproSoftware with
 * the culture currently chosen in LocalizeDictionary, not the culture the binding passes in. One
 * shared instance is exposed through Instance for use from bindings.
 */
using System;
using System.Globalization;
using ActiproSoftware.Windows.Data;
using WPFLocalizeExtension.Engine;

namespace LORRIRIA
{
    public sealed class CultureAwareDayOfWeekFormatPatternConverter : System.Windows.Data.IValueConverter
    {
        private static readonly CultureAwareDayOfWeekFormatPatternConverter instance = new CultureAwareDayOfWeekFormatPatternConverter();

        public static CultureAwareDayOfWeekFormatPatternConverter Instance
        {
            get
            {
                return instance;
            }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The culture argument is ignored, so output follows the application's selected
            // localization culture.
            var cultureInfo = LocalizeDictionary.Instance.Culture;
            // A new inner converter is created on each call and given the localization culture.
            var result = new DayOfWeekFormatPatternConverter().Convert(value, targetType, parameter, cultureInfo);
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Conversion is one-way; binding back to the source throws.
            throw new NotImplementedException();
        }
    }
}
