/*
 * Turns a System.Drawing image into a WPF BitmapImage for one-way binding by encoding it as PNG
 * into memory and loading that stream; one shared instance is exposed for XAML to reference.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace LORRIRIA
{
    /// <summary>
    /// Convert image for binding an image to an image control.
    /// </summary>
    public sealed class ImageConverter : IValueConverter
    {
        private static readonly ImageConverter instance = new ImageConverter();

        /// <summary>
        /// Single shared converter, so bindings can reference it statically instead of each
        /// creating one.
        /// </summary>
        public static ImageConverter Instance
        {
            get { return instance; }
        }
        #region IValueConverter Members

        //load image to BitmapImage for showing an icon image. 
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null) return null;

            // A non-null value that is not a System.Drawing.Image throws InvalidCastException
            // here.
            Image img = (Image)value;
            BitmapImage bitmapImage = new BitmapImage();

            bitmapImage.BeginInit();
            MemoryStream ms = new MemoryStream();
            img.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
            // Save leaves the stream position at the end; rewinding lets the BitmapImage read the
            // PNG from its start.
            ms.Seek(0, SeekOrigin.Begin);
            bitmapImage.StreamSource = ms;
            bitmapImage.EndInit();

            return bitmapImage;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Conversion runs only from image to BitmapImage; binding back throws.
            throw new NotImplementedException();
        }



        #endregion
    }
}
