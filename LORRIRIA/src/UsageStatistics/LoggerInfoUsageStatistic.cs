/*
 * Holds usage counters for loggers, serialized with plain counts as XML attributes and the nested
 * statistics as child elements. UpdateInfoStart reads a device when it is started. It raises one
 * counter for each feature that is both supported and enabled, and one counter for the start type.
 * It then records the device's thermocouple type and reading rate in ItemVoter tallies. The
 * remaining counters are plain settable properties.
 */
using VelleNix;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace LORRIRIA.UsageStatistics
{
	[Serializable]
	public class LoggerInfoUsageStatistic
	{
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

		/// <summary>
		/// Properties without XmlAttribute are written by XmlSerializer as child elements rather
		/// than attributes.
		/// </summary>
		public ChannelInfoUsageStatistic ReadingCount { get; set; }

		public ItemVoter TCType { get; set; }

		public ItemVoter ReadingRate { get; set; }

		public List<ChannelInfoUsageStatistic> ChannelStats { get; set; }

		/// <summary>
		/// Creates every nested object up front so UpdateInfoStart can call AddOrUpdate without
		/// null checks.
		/// </summary>
		public LoggerInfoUsageStatistic()
		{
			TCType = new ItemVoter();
			ChannelStats = new List<ChannelInfoUsageStatistic>();
			ReadingCount = new ChannelInfoUsageStatistic();
			ReadingRate = new ItemVoter();
		}

		/// <summary>
		/// Each feature test is independent, so one start can raise several counters, for example
		/// both WrapStarts and AlarmStarts.
		/// </summary>
		public void UpdateInfoStart(Device sender, UsageStatistics.StartType type)
		{
			if (sender.Features.HasWraparound && sender.IsWrapEnabled)
			{
				WrapStarts++;
			}

			if (sender.Features.HasPushButtonStart && sender.IsPushbuttonEnabled)
			{
				PushbuttonStarts++;
			}

			var startdate = sender.StartDate;
			var startdateUTC = startdate.ToUniversalTime();
			var nowUTC = DateTime.UtcNow;
			var now = nowUTC;
			now = now.ToUniversalTime();
			// A start counts as delayed only if it lies more than two minutes ahead. With now at
			// 10:00 UTC, a start date of 10:05 counts, while 10:01 does not.
			if (startdateUTC > now.AddMinutes(2))
			{
				DelayStarts++;
			}

			// A stop date later than Extensions.MTEPOCH counts as a delayed stop, provided the
			// device supports stop dates.
			if (sender.Features.HasStopDate && sender.StopDate > Extensions.MTEPOCH)
			{
				DelayStops++;
			}

			if (sender.Features.HasPassword && sender.IsPasswordSet)
			{
				PasswordStarts++;
			}

			// One enabled alarm on any channel adds one to AlarmStarts, however many channels have
			// alarms.
			if (sender.Channels.Any(a => a.HasAlarmSettings && a.AlarmSettings.Status.IsEnabled))
			{
				AlarmStarts++;
			}

			if (sender.Features.TriggerFeatures.HasTrigger)
			{
				// Any one of the five enabled trigger flags adds exactly one to TriggerStarts.
				if (sender.TriggerSettings.Status.IsHighTriggerEnabled ||
					sender.TriggerSettings.Status.IsLowTriggerEnabled ||
					sender.TriggerSettings.Status.IsXAxisTriggerEnabled ||
					sender.TriggerSettings.Status.IsYAxisTriggerEnabled ||
					sender.TriggerSettings.Status.IsZAxisTriggerEnabled)
				{
					TriggerStarts++;
				}
			}

			// A start type without a case here leaves all four start counters unchanged.
			switch (type)
			{
				case UsageStatistics.StartType.FullStart:
					FullStartCount++;
					break;
				case UsageStatistics.StartType.BatchStart:
					BatchStartCount++;
					break;
				case UsageStatistics.StartType.QuickStart:
					QuickStartCount++;
					break;
				case UsageStatistics.StartType.RealTimeStart:
					RealTimeStartCount++;
					break;
			}

			if (sender.Features.DeviceType == Device.SpecialDeviceType.Thermocouple)
			{
				TCType.AddOrUpdate(sender.ThermocoupleType.ToString());
			}

			// The vote key is the text form of ReadingRate.Seconds, so equal values share one
			// entry.
			ReadingRate.AddOrUpdate(sender.ReadingRate.Seconds.ToString());
		}
	}
}
