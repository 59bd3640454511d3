/*
 * Turns a bound Device into display text for its start date. Anything that is not a Device gives
 * empty text. A start date equal to either of two sentinel values gives Unknown or Never, and any
 * other date gives the formatted date followed by the system time zone abbreviation. Only one-way
 * conversion is supported.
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
    public sealed class StartDateToStringConverter : IValueConverter
    {
        private static readonly StartDateToStringConverter instance = new StartDateToStringConverter();
        public static StartDateToStringConverter Instance => instance;
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if ((value as Device) is Device device && device != null)
            {
                DateTime startDate = device.StartDate;
                // A date of Unspecified kind breaks into an attached debugger, because
                // ToUniversalTime below would treat it as local time. Without a debugger,
                // execution continues.
                if (startDate.Kind == DateTimeKind.Unspecified && Debugger.IsAttached)
                {
                    Debugger.Break();
                }

                if (startDate.ToUniversalTime() == VelleNix.Extensions.MTEPOCH || startDate.ToUniversalTime() == DateTimeExtensions.MinValueUTC)
                {
                    // For a sentinel date, Unknown is returned only for an enabled push-button
                    // start of the delayed or immediate type, and every other device gets Never.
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
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
