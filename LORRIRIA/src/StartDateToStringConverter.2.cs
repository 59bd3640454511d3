using System;
using System.Diagnostics;
using System.Resources;
using System.Windows.Data;

using VelleNix;
using MTCommon.Extensions;

namespace LORRIRIA
{
    /// <summary>
    /// Converter used to convert a device start date, or a placeholder such as "Never" to
    /// a string to display in the ListView. This is for the Device list in the main window
    /// and bindings with a Device source
    /// </summary>
    public sealed partial class StartDateToStringConverter : IValueConverter
    {
        private static readonly StartDateToStringConverter instance = new StartDateToStringConverter();

        /// <summary>
        /// Provides the instance of this converter
        /// </summary>
        public static StartDateToStringConverter Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Converts a device to a displayable string that represents that devices start date
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any source that is not a Device, including null, yields an empty string rather than
            // an error, so the binding shows a blank cell.
            var device = value as Device;
            if (device == null)
                return string.Empty;

            DateTime start = device.StartDate;

            // An Unspecified kind makes ToUniversalTime treat the value as local time, so the
            // unset checks below could miss; the break only stops an attached debugger and does
            // not change the result.
            if (start.Kind == DateTimeKind.Unspecified)
            {
                if (Debugger.IsAttached)
                    Debugger.Break();
            }

            // Both sentinels are compared in UTC, so a local-kind start that stands for either one
            // is still treated as unset.
            if (start.ToUniversalTime() == Extensions.MTEPOCH || start.ToUniversalTime() == DateTimeExtensions.MinValueUTC)
            {
                // "Unknown" needs all three conditions: push-button start support, a StartStop or
                // StartOnly type, and the button enabled. Any other unset case shows "Never".
                if (device.Features.HasPushButtonStart)
                {
                    var type = device.Features.PushbuttonType;
                    if (type == Device.DevicePushbuttonType.StartStop || type == Device.DevicePushbuttonType.StartOnly)
                    {
                        if (device.IsPushbuttonEnabled)
                        {
                            return LORRIRIA.Properties.Resources.Unknown;
                        }
                    }
                }

                return LORRIRIA.Properties.Resources.Never;
            }

            // The abbreviation is the current system zone's, not one derived from the start value.
            return start.ToString(VelleNix.Helpers.GetDateTimeFormat()) + " " + VelleNix.MTTimeZone.GetSystemTimezoneAbbreviation();
        }
    }
}
