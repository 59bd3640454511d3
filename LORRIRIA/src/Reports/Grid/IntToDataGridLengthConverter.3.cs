/*
 * Converts a boxed int to a pixel-sized DataGridLength for WPF bindings and back. Instance exposes
 * one shared copy, which works because the converter keeps no state.
 */
using System;
using System.Windows.Data;
using System.Windows.Controls;

namespace LORRIRIA.Reports.Grid
{
    [ValueConversion(typeof(DataGridLength), typeof(int))]
    public sealed class IntToDataGridLengthConverter : IValueConverter
    {
        private static readonly IntToDataGridLengthConverter instance
            = new IntToDataGridLengthConverter();

        public static IntToDataGridLengthConverter Instance { get { return instance; } }

        public object Convert(object value, Type targetType, object parameter,

          System.Globalization.CultureInfo culture)
        {

            // Unboxing needs an exact int, so null or a long throws; 120 gives a 120-pixel length.
            return new DataGridLength((int)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter,

          System.Globalization.CultureInfo culture)
        {

            return ((DataGridLength)value).Value;
        }
    }
}
