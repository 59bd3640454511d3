using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Drawing;

namespace LORRIRIA.UsageStatistics
{
    /// <summary>
    /// Logger data info for recording and stats logging
    /// </summary>
    [Serializable]
    public class LoggerInfoUsageStatistic
    {
        /// <summary>
        /// Device model of the Logger being start
        /// </summary>
        [XmlAttribute("Model")]
        public int Model { get; set; }

        /// <summary>
        /// Number of connections to device (connection count)
        /// </summary>
        [XmlAttribute("ConnectionCount")]
        public int ConnectionCount { get; set; }

        /// <summary>
        /// Number of errors encountered during start (error count)
        /// </summary>
        [XmlAttribute("ErrorCount")]
        public int ErrorCount { get; set; }

        /// <summary>
        /// Number of Full Starts that were completed. 
        /// </summary>
        [XmlAttribute("FullStartCount")]
        public int FullStartCount { get; set; }

        /// <summary>
        /// Number of Batch Starts that were completed.
        /// </summary>
        [XmlAttribute("BatchStartCount")]
        public int BatchStartCount { get; set; }

        /// <summary>
        /// Number of Quick Starts that were completed.
        /// </summary>
        [XmlAttribute("QuickStartCount")]
        public int QuickStartCount { get; set; }

        /// <summary>
        /// Number of RealTime Starts that were completed.
        /// </summary>
        [XmlAttribute("RealTimeStartCount")]
        public int RealTimeStartCount { get; set; }
        
        /// <summary>
        /// Number of Logger Stops that were completed
        /// </summary>
        [XmlAttribute("StopCount")]
        public int StopCount { get; set; }

        /// <summary>
        /// Number of Data Downloads that were completed
        /// </summary>
        [XmlAttribute("DownloadCount")]
        public int DownloadCount { get; set; }

        /// <summary>
        /// Number of Logger Resets that were completed
        /// </summary>
        [XmlAttribute("ResetCount")]
        public int ResetCount { get; set; }

        /// <summary>
        /// Number of parsed RealTime Points (reading count)
        /// </summary>
        [XmlAttribute("TotalRealtimePoints")]
        public int TotalRealtimePoints { get; set; }

        /// <summary>
        /// Number of Wraparound Starts
        /// </summary>
        [XmlAttribute("WrapStarts")]
        public int WrapStarts { get; set; }

        /// <summary>
        /// Number of PushButton Starts
        /// </summary>
        [XmlAttribute("PushbuttonStarts")]
        public int PushbuttonStarts { get; set; }

        /// <summary>
        /// Number of Delayed Starts
        /// </summary>
        [XmlAttribute("DelayStarts")]
        public int DelayStarts { get; set; }

        /// <summary>
        /// Number of Delayed Stop Starts
        /// </summary>
        [XmlAttribute("DelayStops")]
        public int DelayStops { get; set; }
        
        /// <summary>
        /// Number of Trigger Starts
        /// </summary>
        [XmlAttribute("TriggerStarts")]
        public int TriggerStarts { get; set; }

        /// <summary>
        /// Number of Alarm Starts  
        /// </summary>
        [XmlAttribute("AlarmStarts")]
        public int AlarmStarts { get; set; }
        
        /// <summary>
        /// Number of Password Starts
        /// </summary>
        [XmlAttribute("PasswordStarts")]
        public int PasswordStarts { get; set; }

        /// <summary>
        /// The Readings per start
        /// </summary>
        public ChannelInfoUsageStatistic ReadingCount { get; set; }

        /// <summary>
        /// The Thermocouple Type chosen on start.
        /// </summary>
        public ItemVoter TCType { get; set; }

        /// <summary>
        /// The reading rate chosen on start
        /// </summary>
        public ItemVoter ReadingRate { get; set; }

        /// <summary>
        /// A list of the Channel Information for usage statistics
        /// </summary>
        public List<ChannelInfoUsageStatistic> ChannelStats { get; set; }

        /// <summary>
        /// Updates all the info for a start
        /// </summary>
        /// <param name="sender">The device being started</param>
        /// <param name="type">The start type</param>
        public void UpdateInfoStart( VelleNix.Device sender, UsageStatistics.StartType type )
        {
            // The option tallies are independent of each other, so one start can add to several
            // counters at once.
            bool hasWraparound = sender.Features.HasWraparound;
            // The feature flag is checked first, so a setting left on by a device that lacks the
            // feature is not counted.
            if (hasWraparound && sender.IsWrapEnabled)
            {
                this.WrapStarts += 1;
            }
            bool hasPushButtonStart = sender.Features.HasPushButtonStart;
            if (hasPushButtonStart && sender.IsPushbuttonEnabled)
            {
                this.PushbuttonStarts += 1;
            }
            // Both times are put in UTC before comparing, so the local time offset can't make a
            // start look delayed or not.
            DateTime startDate = sender.StartDate.ToUniversalTime();
            DateTime now = DateTime.UtcNow.ToUniversalTime();
            // A start counts as delayed only if it is more than two minutes after now. With now at
            // 10:00, a start at 10:03 counts, but one at exactly 10:02 does not.
            if (startDate > now.AddMinutes(2.0))
            {
                this.DelayStarts += 1;
            }
            // A stop date counts only if the device supports one and it is later than MTEPOCH. A
            // stop date at MTEPOCH or earlier is taken as "no delayed stop".
            bool isDelayedStop = sender.Features.HasStopDate && sender.StopDate > VelleNix.Extensions.MTEPOCH;
            if (isDelayedStop)
            {
                this.DelayStops += 1;
            }
            // Counts only when the model supports passwords and one is actually set on the device.
            bool isPasswordStart = sender.Features.HasPassword && sender.IsPasswordSet;
            if (isPasswordStart)
            {
                this.PasswordStarts += 1;
            }
            // Adds one per start no matter how many channels have alarms enabled. AlarmSettings is
            // only read for channels that report HasAlarmSettings.
            bool isAlarmStart = sender.Channels.Any((VelleNix.Channels.Channel channel) => channel.HasAlarmSettings && channel.AlarmSettings.Status.IsEnabled);
            if (isAlarmStart)
            {
                this.AlarmStarts += 1;
            }
            bool hasTrigger = sender.Features.TriggerFeatures.HasTrigger;
            // TriggerSettings is only read when the device has the trigger feature. A device
            // without it never adds to TriggerStarts.
            if (hasTrigger)
            {
                // Any one of the five trigger kinds being enabled is enough, and it still adds
                // only one.
                bool isTriggerStart = sender.TriggerSettings.Status.IsHighTriggerEnabled || sender.TriggerSettings.Status.IsLowTriggerEnabled || sender.TriggerSettings.Status.IsXAxisTriggerEnabled || sender.TriggerSettings.Status.IsYAxisTriggerEnabled || sender.TriggerSettings.Status.IsZAxisTriggerEnabled;
                if (isTriggerStart)
                {
                    this.TriggerStarts += 1;
                }
            }
            // Exactly one start-type counter goes up per call. A type not listed here leaves all
            // four unchanged.
            switch (type)
            {
                case UsageStatistics.StartType.FullStart:
                    {
                        this.FullStartCount += 1;
                        break;
                    }
                case UsageStatistics.StartType.BatchStart:
                    {
                        this.BatchStartCount += 1;
                        break;
                    }
                case UsageStatistics.StartType.QuickStart:
                    {
                        this.QuickStartCount += 1;
                        break;
                    }
                case UsageStatistics.StartType.RealTimeStart:
                    {
                        this.RealTimeStartCount += 1;
                        break;
                    }
            }
            // Thermocouple types are only tallied for thermocouple loggers, so TCType must be set
            // before a start on one of those.
            bool isThermocoupleLogger = sender.Features.DeviceType == VelleNix.Device.SpecialDeviceType.ThermocoupleLogger;
            if (isThermocoupleLogger)
            {
                // The type's text form is the vote key, so renaming the enum value starts a new
                // tally.
                this.TCType.AddOrUpdate(sender.ThermocoupleType.ToString());
            }
            // Every start adds a vote for its reading rate, keyed by the text of the Seconds
            // value. ReadingRate must be non-null before any start.
            this.ReadingRate.AddOrUpdate(sender.ReadingRate.Seconds.ToString());
        }
    }

    /// <summary>
    /// Custom Screen Bounds object for holding the stats gathered from the Screens in an XML serializable format.
    /// </summary>
    public class ScreenBounds
    {
        /// <summary>
        /// X coordinate of bound.
        /// </summary>
        [XmlAttribute("X")]
        public int X { get; set; }

        /// <summary>
        /// Y coordinate of bound.
        /// </summary>
        [XmlAttribute("Y")]
        public int Y { get; set; }

        /// <summary>
        /// Width of bound.
        /// </summary>
        [XmlAttribute("Width")]
        public int Width { get; set; }

        /// <summary>
        /// Height of bound
        /// </summary>
        [XmlAttribute("Height")]
        public int Height { get; set; }

        /// <summary>
        /// Turns a rectangle into a custom XML serializable Rectangle.
        /// </summary>
        /// <param name="rect">Rectangle used to make object.</param>
        /// <returns>Custom Screen Bounds object</returns>
        public static ScreenBounds FromRectangle(Rectangle rect)
        {
            // Copies only the four integer fields from the rectangle.
            return new ScreenBounds() { X = rect.X, Y = rect.Y, Width = rect.Width, Height = rect.Height };
        }

        /// <summary>
        /// Overridden object equals.
        /// </summary>
        /// <param name="obj">Object to test against.</param>
        /// <returns>Whether or not the X,Y,Width,Height are the same.</returns>
        public override bool Equals( object obj )
        {
            // A null or any other type is never equal to this object.
            if ( !(obj is ScreenBounds) )
                return false;
            // The cast can't fail because of the type check above.
            ScreenBounds bounds = (ScreenBounds)obj;
            if (bounds.X == X)
            {
                if (bounds.Y == Y && bounds.Width == Width)
                {
                    return bounds.Height == Height;
                }
            }
            return false;
        }

        /// <summary>
        /// Overridden Equality operator for use in '==' comparisons.
        /// </summary>
        /// <param name="left">Left hand side of comparison.</param>
        /// <param name="right">Right hand side of comparison.</param>
        /// <returns>Whether or not the X,Y,Width,Height are the same.</returns>
        public static bool operator ==(ScreenBounds left, ScreenBounds right)
        {
            if (ReferenceEquals(left, right))
                return true;
            if (ReferenceEquals(left, null) || ReferenceEquals(right, null))
                return false;
            // Compares the same four fields as Equals, so == and Equals agree for two non-null
            // bounds.
            if (left.X == right.X)
            {
                if (left.Y == right.Y && left.Width == right.Width)
                {
                    return left.Height == right.Height;
                }
            }
            return false;
        }

        /// <summary>
        /// Overriden Inequality operator for use in '!=' comparisons.
        /// </summary>
        /// <param name="left">Left hand side of comparison.</param>
        /// <param name="right">Right hand side of comparison.</param>
        /// <returns>Whether or not the X,Y,Width,Height differ.</returns>
        public static bool operator !=(ScreenBounds left, ScreenBounds right)
        {
            // Defined as the negation of == so the two operators always give opposite results.
            return !(left == right);
        }

        /// <summary>
        /// Overridden Get Hash Code for determining Hash Code of this object.
        /// </summary>
        public override int GetHashCode()
        {
            // Folds the four fields into one value so that bounds that are Equal give the same
            // hash. Each field is shifted by a different amount so the sides don't cancel each
            // other out, and each shift pair adds up to 32 bits (13 with 19, 26 with 6, 7 with
            // 25).
            return X.GetHashCode() ^ ((Y << 13) | (Y >> 0x13)) ^ ((Width << 0x1a) | (Width >> 6)) ^ ((Height << 7) | (Height >> 0x19));
        }
    }
}
