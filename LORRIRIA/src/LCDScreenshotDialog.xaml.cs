/*
 * Shows a device's LCD screen in a dialog and lets the user press its buttons, copy the
 * screenshot, and resize the image. LoadImage asks the device for a bitmap, turns it into a WPF
 * image on the UI thread, and frees the GDI handle. LoadImage runs on open, on manual capture,
 * after each button command and, with auto refresh on, from a one-shot thread timer. The timer
 * re-arms itself on each tick. The checkbox and the window closing stop it.
 */
using VelleNix;
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Interop;
using System.Runtime.InteropServices;
using System.Windows.Controls;
using LORRIRIA.Properties;

namespace LORRIRIA
{
    /// <summary>
    /// Interaction logic for LCDScreenshotDialog.xaml
    /// </summary>
    public partial class LCDScreenshotDialog : Window
    {
        /// <summary>
        /// One-shot auto-refresh timer. It is non-null only while auto refresh is on, and the
        /// callback re-arms it on each tick.
        /// </summary>
        private Timer timer = null;

        /// <summary>
        /// Base image size in pixels, 404 wide by 212 high. Restore returns to it and window
        /// resizing scales from it.
        /// </summary>
        int defaultHeight = 212;
        int defaultWidth = 404;

        /// <summary>
        /// Auto-refresh interval in seconds, converted to milliseconds when the timer is armed.
        /// </summary>
        int refreshTime = 5;
        Device_2000Series currentDevice;

        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        public LCDScreenshotDialog(Device device)
        {
            InitializeComponent();

            currentDevice = device as Device_2000Series;
            // Takes a screenshot right away, so the device must be a Device_2000Series for the
            // cast above to give LoadImage something to call.
            LoadImage();
        }

        private void capScreen_Click(object sender, RoutedEventArgs e)
        {
            LoadImage();
        }

        private void Copy_Click(object sender, RoutedEventArgs e)
        {
            BitmapSource bs = imgScreenshot.Source as BitmapSource;
            if (bs != null)
                Clipboard.SetImage(bs);
        }

        private void LoadImage()
        {
            System.Drawing.Bitmap bm = currentDevice.GetDisplayImage();
            if (bm == null)
                MessageBox.Show(LORRIRIA.Properties.Resources.UnableToGenerateDisplay);
            else
            {
                // GetHbitmap creates a GDI bitmap handle the caller owns, so it is released in the
                // finally below.
                IntPtr hBitmap = bm.GetHbitmap();
                try
                {
                    // Invoke is synchronous, so the handle is still valid while the BitmapSource
                    // is built on the UI thread, even when LoadImage runs on the timer thread.
                    this.Dispatcher.Invoke(new Action(delegate
                        {
                            imgScreenshot.Source = Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                        })
                    );
                }
                finally
                {
                    DeleteObject(hBitmap);
                }
            }            
        }

        private void btnUI_Click(object sender, RoutedEventArgs e)
        {
            // The button's Tag must hold a boxed LCDButton, which is unboxed and sent as a byte.
            // The screen is then captured again to show the result.
            currentDevice.SendUICommand((byte)(LCDButton)((Button)sender).Tag);
            LoadImage();
        }

        private void btn11_Click(object sender, RoutedEventArgs e)
        {
            // Sizes the image and its border to the source's own width and height, and
            // SizeToContent lets the window grow around them. It expects a screenshot to be
            // loaded.
            SizeToContent = System.Windows.SizeToContent.WidthAndHeight;
            imgScreenshot.Width = border.Width = imgScreenshot.Source.Width;
            imgScreenshot.Height = border.Height = imgScreenshot.Source.Height;
        }

        private void btnRestore_Click(object sender, RoutedEventArgs e)
        {
            SizeToContent = System.Windows.SizeToContent.WidthAndHeight;
            imgScreenshot.Width = border.Width = defaultWidth;
            imgScreenshot.Height = border.Height = defaultHeight;
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (!this.IsLoaded)
                return;

            // Takes the larger of the height and width growth ratios. For example, with a
            // MinHeight of 300 and a new height of 450 (ratio 1.5), and a width ratio of 1.2, the
            // scale is 1.5 and the image becomes 606 by 318.
            double scale = Math.Max(e.NewSize.Height / this.MinHeight, e.NewSize.Width / this.MinWidth);
            imgScreenshot.Width = border.Width = defaultWidth * scale;
            imgScreenshot.Height = border.Height = defaultHeight * scale;
        }

        private void cbAutoRefresh_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (cbAutoRefresh.IsChecked.Value)
            {
                // Already running, so no second timer is started.
                if (timer != null)
                    return;

                btnCapture.IsEnabled = false;
                // A period of -1 makes the timer fire once, after refreshTime * 1000 ms (5000 ms
                // by default). The callback re-arms it.
                timer = new Timer(new System.Threading.TimerCallback(refreshCallback), null, refreshTime * 1000, -1);
            }
            else
            {
                if (timer != null)
                {
                    // Stops any pending tick before disposing. The callback copes with a timer
                    // disposed mid-tick.
                    timer.Change(-1, -1);
                    timer.Dispose();
                    timer = null;

                    btnCapture.IsEnabled = true;
                }
            }
        }

        private void refreshCallback(object sender)
        {
            // Copies the field so that a concurrent stop setting it to null cannot affect this
            // tick.
            Timer t = timer;
            if (t == null)
                return;
            try
            {
                // Schedules the next tick before loading, counted from the start of this one. If
                // the timer was disposed meanwhile, the tick ends quietly.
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
            // An empty entry keeps the previous interval. A new value applies at the next re-arm.
            if (txtRefreshTime.Value.HasValue)
                refreshTime = txtRefreshTime.Value.Value;
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
            // Stops auto refresh so that no tick loads an image into the closed window.
            if (timer != null)
            {
                timer.Change(-1, -1);
                timer.Dispose();
                timer = null;
            }
        }
    }
}
