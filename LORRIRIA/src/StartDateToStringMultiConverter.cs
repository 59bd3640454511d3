/*
 * Multi-binding form of the start date display, where values[0] is the Device and values[1] its
 * start date as a DateTime, so the text updates when either bound value changes. It returns the
 * same Unknown, Never or formatted-date text as the single-value converter, but gives empty text
 * while a Bluetooth-provided device has no open stream.
 */
using VelleNix;
using VelleNix.Communications.Bluetooth;
using MTCommon.Extensions;
using System;
using System.Diagnostics;
using System.Globalization;
using System.Windows.Data;
using LORRIRIA.Properties;

namespace LORRIRIA
{
    public sealed class StartDateToStringMultiConverter : IMultiValueConverter
    {
        private static readonly StartDateToStringMultiConverter instance = new StartDateToStringMultiConverter();
        public static StartDateToStringMultiConverter Instance => instance;
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Fewer than two values, or a wrong type in either slot, yields empty text rather than
            // an exception.
            if (values.Length < 2)
                return string.Empty;

            // For a Bluetooth provider the stream must be open, and a null Stream counts as closed
            // through the ?? false.
            if ((values[0] as Device) is Device device && device != null && values[1] is DateTime && (!(device.StreamProvider is BluetoothDeviceProvider) || (device.Stream?.IsOpen ?? false)))
            {
                DateTime startDate = (DateTime)values[1];
                if (startDate.Kind == DateTimeKind.Unspecified && Debugger.IsAttached)
                {
                    Debugger.Break();
                }

                if (startDate.ToUniversalTime() == VelleNix.Extensions.MTEPOCH || startDate.ToUniversalTime() == DateTimeExtensions.MinValueUTC)
                {
                    if (device.Features.HasPushButtonStart && (device.Features.PushbuttonType == Device.DevicePushbuttonType.PushForDelayedStart || device.Features.PushbuttonType == Device.DevicePushbuttonType.PushForImmediateStart) && device.IsPushbuttonEnabled)
                    {
                        return Resources.Unknown;
                    }

                    return Resources.Never;
                }

                return startDate.ToString(Helpers.GetDateTimeFormat()) + " " + MTTimeZone.GetSystemTimezoneAbbreviation();
            }

            return string.Empty;
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
