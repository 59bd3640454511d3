/*
 * Multi-binding converter that yields true when all bound values are equal under each value's own
 * Equals, through Distinct. For example, ("A", "A") gives true and ("A", "B") gives false.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace LORRIRIA
{
    public sealed class StringCompareToBoolConverter : IMultiValueConverter
    {
        private static readonly StringCompareToBoolConverter instance = new StringCompareToBoolConverter();

        public static StringCompareToBoolConverter Instance
        {
            get { return instance; }
        }

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // An empty values array also gives true, because zero distinct values is fewer than
            // two.
            return values.Distinct().Count() < 2;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
