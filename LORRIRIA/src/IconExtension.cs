/*
 * Supplies a XAML value by picking the frame of a multi-frame image resource, such as an icon,
 * that best fits a requested size. The constructor stores a pack URI and a size, and ProvideValue
 * decodes the resource and returns the chosen BitmapFrame.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Media.Imaging;

namespace LORRIRIA
{
    public class IconExtension : MarkupExtension
    {
        private string source;
        public IconExtension(string source, int size)
        {
            Source = source;
            Size = size;
        }

        public string Source
        {
            get { return this.source; }
            // The pack prefix is added on set, so the getter returns the full URI; assign only the
            // relative resource path.
            set { this.source = @"pack://application:,,,/" + value; }
        }

        public int Size { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            var decoder = BitmapDecoder.Create(
                new Uri(this.Source),
                BitmapCreateOptions.DelayCreation,
                BitmapCacheOption.Default);

            // Scales the request by 32 over the system icon width: IconWidth 48 with Size 16 gives
            // 10.
            var size = (int)(32d / SystemParameters.IconWidth * this.Size);
            BitmapFrame result = null;
            foreach (var frame in decoder.Frames)
            {
                if (frame.Width == size)
                {
                    result = frame;
                    break;
                }
                // Without an exact match, keeps the smallest frame wider than the target; if every
                // frame is narrower, the smallest frame overall is taken below.
                if (frame.Width > size && (result == null || frame.Width < result.Width))
                {
                    result = frame;
                }
            }

            if (result == null)
            {
                result = decoder.Frames.OrderBy((a => a.Width)).First();
            }

            return result;
        }
    }
}
