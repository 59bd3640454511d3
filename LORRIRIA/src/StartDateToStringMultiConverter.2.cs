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
    public sealed partial class StartDateToStringMultiConverter : IMultiValueConverter
    {
        private static readonly StartDateToStringMultiConverter instance = new StartDateToStringMultiConverter();

        /// <summary>
        /// Provides the instance of this converter
        /// </summary>
        public static StartDateToStringMultiConverter Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Converts a device to a displayable string that represents that devices start date
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            // Both a device and a start date must be bound; with fewer values, a non-Device first
            // value or a non-DateTime second value, the result is an empty string.
            if (values.Length < 2)
                return string.Empty;
            var device = values[0] as Device;
            if (device == null)
                return string.Empty;

            if (!(values[1] is DateTime))
                return string.Empty;

            // The date comes from the second binding rather than device.StartDate, so the text
            // refreshes when that bound value changes.
            DateTime start = (DateTime)values[1];

            // ToUniversalTime reads an Unspecified value as local, which can make the sentinel
            // checks below fail; the break only pauses an attached debugger.
            if (start.Kind == DateTimeKind.Unspecified)
            {
                if (Debugger.IsAttached)
                    Debugger.Break();
            }

            // Comparing in UTC lets a local-kind value that equals either sentinel count as unset.
            if (start.ToUniversalTime() == Extensions.MTEPOCH || start.ToUniversalTime() == DateTimeExtensions.MinValueUTC)
            {
                // "Unknown" is returned only for an enabled StartStop or StartOnly push button on
                // a device that supports push-button start; every other unset date gives "Never".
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

            return start.ToString(VelleNix.Helpers.GetDateTimeFormat()) + " " + MTTimeZone.GetSystemTimezoneAbbreviation();

        }
    }
}
