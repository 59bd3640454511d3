/*
 * Two stateless WPF value converters for XAML bindings, each reached through one shared static
 * Instance. One yields true when the bound value is a MiWiBoardWWirelessStatusConfigParameter, the
 * other when the value is null; IsNullConverter refuses conversion back to the source by throwing.
 */
using System;
using System.Windows.Data;

namespace LORRIRIA
{
    public sealed partial class IsBoardWStatusConverter : IValueConverter
    {
        static readonly IsBoardWStatusConverter instance = new IsBoardWStatusConverter();
        public static IsBoardWStatusConverter Instance
        {
            get { return instance; }
        }
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value yields false here, because the type test fails on null.
            return value is VelleNix.Configuration.MiWiBoardWWirelessStatusConfigParameter;
        }
    }

    public sealed class IsNullConverter : IValueConverter
    {
        static readonly IsNullConverter instance = new IsNullConverter();
        public static IsNullConverter Instance
        {
            get { return instance; }
        }
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value == null;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
