/*
 * Exposes devices and their dates to WPF bindings. LogTimeInfo wraps one device with a
 * change-notifying log time. Three one-way value converters turn dates into text or a flag: the
 * two DateTime converters treat the MTEPOCH and MinValueUTC instants as not set, while
 * LongDateConverter formats a binary UTC long. MTDeviceError builds a device problem message,
 * keeps a clone of the device for its debug text and picks a help page from the type of the stored
 * exception.
 */
using VelleNix;
using MTCommon;
using MTCommon.Extensions;
using LORRIRIA.Properties;
using LORRIRIA.PrivateLabel;
using System;
using System.Windows;
using VelleNix.Helpers;

namespace LORRIRIA
{
    /// <summary>
    /// Notifying wrapper around one device; Name and Revision are read through the device on each
    /// access and are neither cached nor notified.
    /// </summary>
    public class LogTimeInfo : NotifyPropertyChangedBase
    {
        TimeSpan _logTime;
        readonly VelleNix.Device _device;

        public LogTimeInfo(VelleNix.Device device)
        {
            _device = device;
        }

        public string Name
        {
            get { return Device.FullName; }
        }

        public int Revision
        {
            // Only the major part of the model revision is exposed.
            get { return Device.ModelInformation.Revision.Major; }
        }

        public TimeSpan LogTime
        {
            get { return _logTime; }
            set
            {
                // An equal value returns before notifying, so bindings see PropertyChanged only
                // for real changes; the name passed below must stay equal to the property name for
                // bindings to refresh.
                if (_logTime == value)
                    return;

                _logTime = value;
                OnPropertyChanged("LogTime");
            }
        }

        internal VelleNix.Device Device
        {
            get { return _device; }
        }
    }

    public sealed partial class MTDateToValueConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// Shared instance for bindings that reference the converter statically.
        /// </summary>
        private static readonly MTDateToValueConverter instance = new MTDateToValueConverter();

        public static MTDateToValueConverter Instance
        {
            get
            {
                return instance;
            }
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // value must be a boxed DateTime; null or any other type throws on this cast.
            DateTime date = (DateTime)value;

            // An unspecified Kind only stops an attached debugger; the value is still converted,
            // and ToUniversalTime then treats it as local time.
            if (date.Kind == DateTimeKind.Unspecified)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    System.Diagnostics.Debugger.Break();
                }
            }

            // Either sentinel shows the Notset resource text instead of a date. DateTime equality
            // compares ticks only and ignores Kind, so the match depends on the converted value
            // holding the same ticks as the sentinel.
            if (date.ToUniversalTime() == VelleNix.Extensions.MTEPOCH || date.ToUniversalTime() == DateTimeExtensions.MinValueUTC)
            {
                return LORRIRIA.Properties.Resources.Notset;
            }
            else
            {
                // A UTC date is converted to local time; other kinds are formatted as they are. The system
                // zone abbreviation is appended after a space.
                return (date.Kind == DateTimeKind.Utc ? date.ToLocalTime() : date).ToString(Helpers.GetDateTimeFormat()) + " " + VelleNix.MTTimeZone.GetSystemTimezoneAbbreviation();
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returning DoNothing leaves the source untouched, so the binding works one way only.
            return System.Windows.Data.Binding.DoNothing;
        }
    }

    public sealed partial class MTDateToBoolConverter : System.Windows.Data.IValueConverter
    {
        private static readonly MTDateToBoolConverter instance = new MTDateToBoolConverter();

        public static MTDateToBoolConverter Instance
        {
            get
            {
                return instance;
            }
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            DateTime date = (DateTime)value;

            if (date.Kind == DateTimeKind.Unspecified)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    System.Diagnostics.Debugger.Break();
                }
            }

            // True in exactly the cases where MTDateToValueConverter shows Notset, so a control
            // can react to unset dates alongside that text.
            return (date.ToUniversalTime() == VelleNix.Extensions.MTEPOCH || date.ToUniversalTime() == DateTimeExtensions.MinValueUTC) ? true : false;            
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return System.Windows.Data.Binding.DoNothing;
        }
    }
    
    public sealed class LongDateConverter : System.Windows.Data.IValueConverter
    {
        private static readonly LongDateConverter instance = new LongDateConverter();

        public static LongDateConverter Instance
        {
            get
            {
                return instance;
            }
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Unlike MTDateToValueConverter, this checks no sentinel and appends no time zone
            // abbreviation; value must be a boxed long.
            return ((long)value).FromUTCBinary().ToString(Helpers.GetDateTimeFormat());
        }       

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Hands the target value back unchanged rather than turning it into a long.
            return value;
        }
    }
    
    public class MTDeviceError : MTError
    {
        private VelleNix.Device _deviceClone;

        /// <summary>
        /// The message is formatted from the device's serial number and ID, and the description
        /// goes in as the last base argument; a null d throws while those arguments are built. The
        /// property keeps what d.Clone() returns rather than d itself.
        /// </summary>
        public MTDeviceError(VelleNix.Device d, string description)
            : base(string.Format(LORRIRIA.Properties.Resources.DeviceEncounteredAProblemFormat, d.SerialNumber, d.ID), null, string.Empty, description)
        {
            DeviceClone = d.Clone();
        }

        public VelleNix.Device DeviceClone
        {
            get { return _deviceClone; }

            private set { _deviceClone = value; }
        }

        public override string HelpTopic
        {
            get
            {
                // The configuration-timeout check comes first, so that type gets its own page even
                // if it derives from TimeoutException; any other exception, or none, yields null.
                if (Exception is ConfigurationUpdateTimeoutException)
                {
                    return "IssueConfiguringDevice.htm";
                }
                else if (Exception is TimeoutException)
                {
                    return "TimeoutIssue.htm";
                }
                return null;
            }
            // Assignments are ignored; the topic is always worked out from Exception.
            protected set { }
        }
        
        protected override string GetCustomisedString()
        {
            // Debug text of the clone's model information and configuration, joined by a CRLF line
            // break.
            return DeviceClone.ModelInfo.ToDebugString16W() + "\r\n" + DeviceClone.Configuration.ToDebugString16W();
        }
    }
}
