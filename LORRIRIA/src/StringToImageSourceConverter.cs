/*
 * Turns a file name from a binding into an ImageSource loaded through a pack URI from the
 * Images/Icons folder of the LORRIRIA assembly. It returns null when there is no name.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace LORRIRIA
{
    public sealed class StringToImageSourceConverter : IValueConverter
    {
        private static readonly StringToImageSourceConverter instance = new StringToImageSourceConverter();

        public static StringToImageSourceConverter Instance
        {
            get { return instance; }
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null, empty or whitespace text yields no image, so no URI pointing at the bare
            // folder is built.
            if (value == null || string.IsNullOrWhiteSpace(value.ToString()))
            {
                return null;
            }

            var imageConverter = new ImageSourceConverter();
            return imageConverter.ConvertFromString(string.Format("pack://application:,,,/LORRIRIA;component/Images/Icons/{0}", value.ToString())) as ImageSource;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
