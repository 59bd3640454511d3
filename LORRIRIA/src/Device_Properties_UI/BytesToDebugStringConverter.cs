/*
 * One-way binding converter that renders a byte array as text through the ToDebugString16W
 * extension, using one shared instance. Converting back throws.
 */
using MTCommon.Extensions;
using System;
using System.Windows.Data;

namespace LORRIRIA.Device_Properties_UI
{
    public class BytesToDebugStringConverter : IValueConverter
    {
        private static readonly BytesToDebugStringConverter _instance = new BytesToDebugStringConverter();
        public static BytesToDebugStringConverter Instance { get { return _instance; } }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A value that is not a byte array becomes null before the extension call, so that
            // extension decides how it renders.
            return (value as byte[]).ToDebugString16W();
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
