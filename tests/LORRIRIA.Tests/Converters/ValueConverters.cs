// Beside the converters built into the tests from their own source: WPF's converter interfaces
// (PresentationFramework, absent on Mono, so LORRIRIA's converter classes don't load there).
namespace System.Windows.Data
{
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, Globalization.CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, Globalization.CultureInfo culture);
    }

    public interface IMultiValueConverter
    {
        object Convert(object[] values, Type targetType, object parameter, Globalization.CultureInfo culture);
        object[] ConvertBack(object value, Type[] targetTypes, object parameter, Globalization.CultureInfo culture);
    }
}

namespace System.Windows.Controls
{
}
