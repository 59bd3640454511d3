/*
 * Dialog that shows an image of a 2000-series device's display, captured when it opens, on
 * request, after each on-screen button press and, optionally, on a repeating timer. LoadImage is
 * the single capture path: it asks the device for a GDI bitmap, converts it to a WPF BitmapSource
 * on the dispatcher thread and frees the native handle. The timer field is shared between the UI
 * handlers that start and stop it and the thread-pool callback that re-arms it. The sizing
 * handlers scale the image and its border from the 404x212 default.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Interop;

namespace LORRIRIA
{
    /// <summary>
    /// Interaction logic for LCD_Screenshot.xaml
    /// </summary>
    public partial class LCDScreenshotDialog : Window
    {
        /// <summary>
        /// Non-null while auto-refresh is on; set back to null when it is turned off or the dialog
        /// closes.
        /// </summary>
        private Timer timer;
        private int defaultHeight = 212;
        private int defaultWidth = 404;
        private VelleNix.Device_2000Series currentDevice = null;
        /// <summary>
        /// Auto-refresh interval in seconds; it is multiplied by 1000 for the timer's millisecond
        /// due time, so 5 gives 5000 ms.
        /// </summary>
        private int refreshTime = 5;

        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        public LCDScreenshotDialog(VelleNix.Device device)
        {
            InitializeComponent();
            currentDevice = device as VelleNix.Device_2000Series;
            LoadImage();
        }

        private void capScreen_Click(object sender, RoutedEventArgs e)
        {
            LoadImage();
        }

        private void Copy_Click(object sender, RoutedEventArgs e)
        {
            // Does nothing if no image has been loaded yet.
            if (imgScreenshot.Source is BitmapSource)
                Clipboard.SetImage((BitmapSource)imgScreenshot.Source);
        }

        private void LoadImage()
        {
            var bm = currentDevice.GetDisplayImage();
            if (bm == null)
            {
                MessageBox.Show(Properties.Resources.UnableToGenerateDisplay);
                return;
            }

            // Invoke runs the conversion on the UI thread, because LoadImage is also reached from
            // the timer callback on a thread-pool thread; when called from the UI thread it runs
            // directly.
            this.Dispatcher.Invoke(new Action(() =>
            {
                IntPtr bmpPt = bm.GetHbitmap();
                try
                {
                    imgScreenshot.Source = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(bmpPt, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                }
                finally
                {
                    // GetHbitmap creates a GDI object that the managed Bitmap does not own;
                    // deleting it in finally frees it even if the conversion throws.
                    DeleteObject(bmpPt);
                }
            }));
        }

        private void btnUI_Click(object sender, RoutedEventArgs e)
        {
            // The button's Tag holds an LCDButton value, which is sent to the device as its byte
            // code; the screen is then captured again to show the result.
            currentDevice.SendUICommand((byte)(LCDButton)(((Button)sender).Tag));
            LoadImage();
        }

        private void btn11_Click(object sender, RoutedEventArgs e)
        {
            double width = 0, height = 0;

            this.SizeToContent = SizeToContent.WidthAndHeight;

            // Sets the image and border to the image source's own size, and SizeToContent lets the
            // window grow or shrink around them.
            imgScreenshot.Width = border.Width = width = imgScreenshot.Source.Width;
            imgScreenshot.Height = border.Height = height = imgScreenshot.Source.Height;
        }

        private void btnRestore_Click(object sender, RoutedEventArgs e)
        {
            double width = 0, height = 0;

            this.SizeToContent = SizeToContent.WidthAndHeight;

            imgScreenshot.Width = border.Width = width = defaultWidth;
            imgScreenshot.Height = border.Height = height = defaultHeight;
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (!IsLoaded)
                return;

            // Scales by whichever dimension grew more relative to the window minimum; e.g. a new
            // size of 600x400 with a minimum of 300x250 gives max(1.6, 2) = 2, so the image
            // becomes 808x424.
            double maxRatio = Math.Max(e.NewSize.Height / this.MinHeight, e.NewSize.Width / this.MinWidth);

            imgScreenshot.Width = border.Width = defaultWidth * maxRatio;
            imgScreenshot.Height = border.Height = defaultHeight * maxRatio;
        }

        private void cbAutoRefresh_Click(object sender, RoutedEventArgs e)
        {
            if (cbAutoRefresh.IsChecked.Value == true)
            {
                if (timer != null)
                    return;
                btnCapture.IsEnabled = false;
                // A period of -1 makes the timer fire once; refreshCallback re-arms it on each
                // tick. Manual capture stays disabled while auto-refresh runs.
                timer = new Timer(refreshCallback, null, refreshTime * 1000, -1);
            }
            else
            {
                if (timer != null)
                {
                    // Change(-1, -1) cancels any pending tick before the timer is disposed.
                    timer.Change(-1, -1);
                    timer.Dispose();
                    timer = null;
                    btnCapture.IsEnabled = true;
                }
            }
        }

        private void refreshCallback(Object sender)
        {
            // Re-arms before capturing, using the current refreshTime, so interval changes take
            // effect on the next tick. A tick that runs after the dialog has stopped the timer
            // does nothing.
            Timer t = timer;
            if (t == null)
                return;
            try
            {
                t.Change(refreshTime * 1000, -1);
            }
            catch (ObjectDisposedException)
            {
                return;
            }
            LoadImage();
        }

        private void refreshTime_ValueChanged(object sender, EventArgs e)
        {
            // An empty box keeps the previous interval.
            if (txtRefreshTime.Value.HasValue)
                refreshTime = (int)txtRefreshTime.Value;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            // Stops auto-refresh so that no further ticks are scheduled after the window closes.
            if (timer != null)
            {
                timer.Change(-1, -1);
                timer.Dispose();
                timer = null;
            }
        }
    }
}
