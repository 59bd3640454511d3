/*
 * Holds usage counters that XmlSerializer can write as attributes and child elements. ItemVoter
 * tallies how often each string value occurs. LoggerInfoUsageStatistic bumps its counters and
 * tallies from a device each time UpdateInfoStart is called for a start. ScreenBounds stores a
 * rectangle's position and size and compares by value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using VelleNix.Channels;
using static LORRIRIA.UsageStatistics.UsageStatistics;

namespace LORRIRIA.UsageStatistics
{
    /// <summary>
    /// Tallies by exact, case-sensitive name, with a linear search through the list. Entries keep
    /// the order in which they were first seen. For example, adding "A", "A", "B" leaves A with a
    /// count of 2 and B with a count of 1.
    /// </summary>
    public class ItemVoter : List<ItemVote>
    {
        public void AddOrUpdate(string item)
        {
            var find = this.FirstOrDefault(a => a.Name == item);
            if (find != null)
            {
                ++find.Count;
                return;
            }

            this.Add(new ItemVote { Name = item, Count = 1 });
        }
    }

    [Serializable]
    public class LoggerInfoUsageStatistic
    {
        /// <summary>
        /// The collections are created here so that UpdateInfoStart can call AddOrUpdate without
        /// null checks. XmlSerializer also needs this parameterless constructor.
        /// </summary>
        public LoggerInfoUsageStatistic()
        {
            this.TCType = new ItemVoter();
            this.ChannelStats = new List<ChannelInfoUsageStatistic>();
            this.ReadingCount = new ChannelInfoUsageStatistic();
            this.ReadingRate = new ItemVoter();
        }

        #region Properties

        #region Inherited

        /// <summary>
        /// Properties marked XmlAttribute serialize as attributes. The unmarked collection and
        /// object properties below serialize as child elements.
        /// </summary>
        [XmlAttribute("Model")]
        public int Model { get; set; }

        [XmlAttribute("ConnectionCount")]
        public int ConnectionCount { get; set; }

        [XmlAttribute("ErrorCount")]
        public int ErrorCount { get; set; }

        [XmlAttribute("FullStartCount")]
        public int FullStartCount { get; set; }

        [XmlAttribute("BatchStartCount")]
        public int BatchStartCount { get; set; }

        [XmlAttribute("QuickStartCount")]
        public int QuickStartCount { get; set; }

        [XmlAttribute("RealTimeStartCount")]
        public int RealTimeStartCount { get; set; }

        [XmlAttribute("StopCount")]
        public int StopCount { get; set; }

        [XmlAttribute("DownloadCount")]
        public int DownloadCount { get; set; }

        [XmlAttribute("ResetCount")]
        public int ResetCount { get; set; }

        [XmlAttribute("TotalRealtimePoints")]
        public int TotalRealtimePoints { get; set; }

        [XmlAttribute("WrapStarts")]
        public int WrapStarts { get; set; }

        [XmlAttribute("PushbuttonStarts")]
        public int PushbuttonStarts { get; set; }

        [XmlAttribute("DelayStarts")]
        public int DelayStarts { get; set; }

        [XmlAttribute("DelayStops")]
        public int DelayStops { get; set; }

        [XmlAttribute("TriggerStarts")]
        public int TriggerStarts { get; set; }

        [XmlAttribute("AlarmStarts")]
        public int AlarmStarts { get; set; }

        [XmlAttribute("PasswordStarts")]
        public int PasswordStarts { get; set; }

        public ChannelInfoUsageStatistic ReadingCount { get; set; }

        public ItemVoter TCType { get; set; }

        public ItemVoter ReadingRate { get; set; }

        #endregion
        #region LORRIRIA

        public List<ChannelInfoUsageStatistic> ChannelStats { get; set; }

        #endregion

        #endregion

        #region Methods

        #region Inherited

        /// <summary>
        /// Every check below stands alone, so one start can raise several counters. Most flag
        /// counters need both the device feature and its enabled setting.
        /// </summary>
        public void UpdateInfoStart(VelleNix.Device sender, StartType type)
        {
            if (sender.Features.HasWraparound && sender.IsWrapEnabled)
            {
                WrapStarts++;
            }

            if (sender.Features.HasPushButtonStart && sender.IsPushbuttonEnabled)
            {
                PushbuttonStarts++;
            }

            // Counts as a delayed start only when the start date is more than two minutes after
            // the current UTC time. A start one minute ahead is not counted.
            if (sender.StartDate.ToUniversalTime() > DateTime.UtcNow.ToUniversalTime().AddMinutes(2))
            {
                DelayStarts++;
            }

            // Counted when the stop date is later than the library's MTEPOCH value.
            if (sender.Features.HasStopDate && sender.StopDate > VelleNix.Extensions.MTEPOCH)
            {
                DelayStops++;
            }

            if (sender.Features.HasPassword && sender.IsPasswordSet)
            {
                PasswordStarts++;
            }

            // Counts once per start, however many channels have enabled alarms.
            if (sender.Channels.Any(a => a.HasAlarmSettings && a.AlarmSettings.Status.IsEnabled == true))
            {
                AlarmStarts++;
            }

            if (sender.Features.TriggerFeatures.HasTrigger)
            {
                // Any one of the five trigger flags is enough, and the counter still goes up only
                // once.
                if (sender.TriggerSettings.Status.IsHighTriggerEnabled || sender.TriggerSettings.Status.IsLowTriggerEnabled || sender.TriggerSettings.Status.IsXAxisTriggerEnabled
                    || sender.TriggerSettings.Status.IsYAxisTriggerEnabled || sender.TriggerSettings.Status.IsZAxisTriggerEnabled)
                {
                    TriggerStarts++;
                }
            }

            // Start types not listed here leave all four type counters unchanged.
            switch (type)
            {
                case StartType.FullStart:
                    FullStartCount++;
                    break;
                case StartType.BatchStart:
                    BatchStartCount++;
                    break;
                case StartType.QuickStart:
                    QuickStartCount++;
                    break;
                case StartType.RealTimeStart:
                    RealTimeStartCount++;
                    break;
            }

            if (sender.Features.DeviceType == VelleNix.Device.SpecialDeviceType.Thermocouple)
            {
                this.TCType.AddOrUpdate(sender.ThermocoupleType.ToString());
            }

            // Each distinct Seconds value, as text, gets its own tally entry.
            this.ReadingRate.AddOrUpdate(sender.ReadingRate.Seconds.ToString());
        }

        #endregion

        #endregion
    }

    public class ScreenBounds
    {
        [XmlAttribute("X")]
        public int X { get; set; }

        [XmlAttribute("Y")]
        public int Y { get; set; }

        [XmlAttribute("Width")]
        public int Width { get; set; }

        [XmlAttribute("Height")]
        public int Height { get; set; }

        public static ScreenBounds FromRectangle(System.Drawing.Rectangle rect)
        {
            return new ScreenBounds { X = rect.X, Y = rect.Y, Width = rect.Width, Height = rect.Height };
        }

        /// <summary>
        /// Null and objects of other types are unequal; otherwise the four fields are compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is ScreenBounds))
            {
                return false;
            }

            ScreenBounds other = (ScreenBounds)obj;

            return other.X == X && other.Y == Y && other.Width == Width && other.Height == Height;
        }

        public static bool operator ==(ScreenBounds left, ScreenBounds right)
        {
            // Checking the reference first makes two nulls equal. The next check makes a single
            // null unequal without dereferencing it.
            if (ReferenceEquals(left, right))
            {
                return true;
            }

            if (ReferenceEquals(left, null) || ReferenceEquals(right, null))
            {
                return false;
            }

            return left.X == right.X && left.Y == right.Y && left.Width == right.Width && left.Height == right.Height;
        }

        public static bool operator !=(ScreenBounds left, ScreenBounds right)
        {
            return !(left == right);
        }

        public override int GetHashCode()
        {
            // Shifts Y, Width and Height into different bit positions before XOR so that swapped
            // fields rarely collide. For example, X=0, Y=1, Width=0, Height=0 gives (1<<13) =
            // 8192. Equal bounds always produce equal hashes.
            return this.X ^ ((this.Y << 13) | (this.Y >> 19)) ^ ((this.Width << 26) | (this.Width >> 6)) ^ ((this.Height << 7) | (this.Height >> 25));
        }
    }
}
