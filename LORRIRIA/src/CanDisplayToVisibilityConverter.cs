/*
 * Multi-binding converter that shows an element only when the first bound value is a Device for
 * which IsMine is true. If that device's stream comes through a Bluetooth provider, the stream
 * must also be open. Any other input collapses the element. A shared Instance serves the bindings,
 * and converting back is not supported.
 */
using System;
using System.Windows;
using System.Windows.Data;
using VelleNix.Communications.Bluetooth;
using VelleNix;

namespace LORRIRIA
{
    public sealed class CanDisplayToVisibilityConverter : IMultiValueConverter
    {
        private static readonly CanDisplayToVisibilityConverter instance =
            new CanDisplayToVisibilityConverter();
        public static CanDisplayToVisibilityConverter Instance
        {
            get { return instance; }
        }

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only values[0] is read, yet at least two bound values must be present before any
            // check runs; fewer give Collapsed.
            if (values.Length >= 2)
            {
                Device device = values[0] as Device;

                if (device != null && device.IsMine())
                {
                    // Non-Bluetooth providers pass outright. For Bluetooth, a null stream makes
                    // the comparison false, so the element collapses.
                    if (!(device.StreamProvider is BluetoothDeviceProvider) || device.Stream?.IsOpen == true)
                    {
                        return Visibility.Visible;
                    }
                }
            }

            return Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
