/*
 * Converts an integer into a DataGridLength built with its one-number constructor, and converts
 * back by returning that length's Value, shared through a single static Instance.
 */
using System;
using System.Windows.Controls;
using System.Windows.Data;

namespace LORRIRIA.Reports.Grid
{
    [ValueConversion(typeof(DataGridLength), typeof(Int32))]
    public sealed class IntToDataGridLengthConverter : IValueConverter
    {
        static readonly IntToDataGridLengthConverter instance = new IntToDataGridLengthConverter();

        public static IntToDataGridLengthConverter Instance
        {
            get
            {
                return instance;
            }
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value is unboxed directly as int, so any other boxed type throws instead of
            // converting.
            int height = (int)value;
            return new DataGridLength(height);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return ((DataGridLength)value).Value;
        }
    }
}
