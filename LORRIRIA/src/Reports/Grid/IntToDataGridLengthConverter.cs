/*
 * Converts between an int width and a WPF DataGridLength for bindings, exposed as one shared
 * instance.
 */
using System;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows;

namespace LORRIRIA.Reports.Grid
{
    [ValueConversion(typeof(System.Windows.Controls.DataGridLength), typeof(int))]
    public sealed class IntToDataGridLengthConverter : IValueConverter
    {
        private static readonly IntToDataGridLengthConverter instance = new IntToDataGridLengthConverter();

        public static IntToDataGridLengthConverter Instance
        {
            get
            {
                return instance;
            }
        }

        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // The unboxing cast throws if value is not a boxed int.
            return new DataGridLength(((int)value));
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            // Returns the length's double Value, not an int.
            return ((DataGridLength)value).Value;
        }
    }
}
