/*
 * Turns a System.Drawing image into a WPF BitmapImage for bindings. It encodes the image as PNG
 * into a memory stream and gives that stream to the bitmap as its source. One shared instance is
 * exposed for use in bindings.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace LORRIRIA
{
    /// <summary>
    ///  Converter to load and display image.
    /// </summary>
    public sealed partial class ImageConverter : IValueConverter
    {
        private static readonly ImageConverter instance = new ImageConverter();
        public static ImageConverter Instance
        {
            get
            {
                return instance;
            }
        }
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value passes through as null, so the binding shows no image.
            if (value == null) return null;
            Image image = (Image)value;
            BitmapImage imageSource = new BitmapImage();
            imageSource.BeginInit();
            MemoryStream memoryStream = new MemoryStream();
            image.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Png);
            // Save leaves the stream position at its end, so it is rewound before the bitmap reads
            // from it.
            memoryStream.Seek(0, SeekOrigin.Begin);
            imageSource.StreamSource = memoryStream;
            imageSource.EndInit();
            return imageSource;
        }
    }
}
