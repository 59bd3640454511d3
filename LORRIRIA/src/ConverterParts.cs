using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace LORRIRIA
{
    // The parts of these partial converters that their files leave out: the interface members
    // WPF calls. They are one-way converters, as IsNullConverter is.

    public sealed partial class CoalesceConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The first bound value that is set and not null, as ?? does.
            if (values == null)
                return null;
            foreach (object value in values)
            {
                if (value != null && value != DependencyProperty.UnsetValue)
                    return value;
            }
            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public sealed partial class NullToVisibilityConverter
    {
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public sealed partial class IsBoardWStatusConverter
    {
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    internal sealed partial class HasIgnoreConverter
    {
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
