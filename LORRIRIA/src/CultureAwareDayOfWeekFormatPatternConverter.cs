/*
 * Formats a value with the ActiproSoftware DayOfWeekFormatPatternConverter, but in the culture
 * selected in WPFLocalizeExtension's LocalizeDictionary. It is used through one shared instance,
 * and converting back is not supported.
 */
namespace LORRIRIA
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using ActiproSoftware.Windows.Data;
    using WPFLocalizeExtension.Engine;

    public sealed class CultureAwareDayOfWeekFormatPatternConverter : IValueConverter
    {
        private static readonly CultureAwareDayOfWeekFormatPatternConverter instance =
            new CultureAwareDayOfWeekFormatPatternConverter();

        private CultureAwareDayOfWeekFormatPatternConverter()
        {
        }

        public static CultureAwareDayOfWeekFormatPatternConverter Instance
        {
            get { return instance; }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The culture argument from the binding is ignored, so the output follows the
            // application's selected language even when the binding's culture differs.
            var c = LocalizeDictionary.Instance.Culture;
            // A new inner converter is created on every call; no state is kept between
            // conversions.
            DayOfWeekFormatPatternConverter converter = new DayOfWeekFormatPatternConverter();
            return converter.Convert(value, targetType, parameter, c);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
