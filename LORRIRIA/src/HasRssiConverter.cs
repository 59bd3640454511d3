/*
 * Decides in a multi-binding whether a device counts as having a signal-strength reading. A device
 * implementing IRSSIDevice gives true, a Bluetooth-provided device gives true only while its
 * stream is not open, and anything else gives false. Binding back is not supported.
 */
using LORRIRIA.Reports;
using System;
using System.Globalization;
using System.Windows.Data;

namespace LORRIRIA
{
    public sealed class HasRssiConverter : IMultiValueConverter
    {
        private static readonly HasRssiConverter instance = new HasRssiConverter();

        public static HasRssiConverter Instance => instance;

        public object Convert(object[] values, System.Type targetType, object parameter, CultureInfo culture)
        {
            VelleNix.Device d;
            // At least two bound values are required, but only the first is examined. A first
            // value that is not a Device gives false.
            if (values.Length > 1)
            {
                d = values[0] as VelleNix.Device;
                if (d != null)
                {
                    if (d is VelleNix.IRSSIDevice)
                    {
                        return true;
                    }
                    else if (d.StreamProvider is VelleNix.Communications.Bluetooth.BluetoothDeviceProvider)
                    {
                        // A missing Stream counts as closed. For example, a null Stream makes the
                        // ?? yield false, so the result is true.
                        return !(d.Stream?.IsOpen ?? false);
                    }
                }
            }
            return false;
        }

        public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
