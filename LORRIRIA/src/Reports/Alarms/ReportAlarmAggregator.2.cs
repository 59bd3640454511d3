/*
 * Combines the alarm flags of a report's visible children at each child's current reading into one
 * value and raises a change notification when that value changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MTCommon;

namespace LORRIRIA.Reports.Alarms
{
	/// <summary>
	/// The constructor aggregates once, and ReAggregate recomputes under a lock, enumerating the
	/// stored locations again each time.
	/// </summary>
	public class ReportAlarmAggregator : NotifyPropertyChangedBase
	{
		public ReportAlarmAggregator(IEnumerable<ViewStateAlarmLocation> reportChildrenAlarmLocations, DateTime timestamp)
		{
			_reportChildrenAlarmLocations = reportChildrenAlarmLocations;
			_timestamp = timestamp;
			ReAggregate();
		}


		public AlarmTypes Alarms
		{
			get { return _alarms; }
			set
			{
				// Setting an equal value raises nothing; ForcePropChanged raises the notification
				// without a change.
				if (_alarms == value)
					return;
				_alarms = value;
				OnPropertyChanged("Alarms");
			}
		}


		internal void ReAggregate()
		{
			lock (_syncObj)
			{
				var visibleViewStateAlarmLocations = _reportChildrenAlarmLocations.Where(a => a.ViewState.Visible);
				AlarmTypes aggregate = AlarmTypes.None;
				foreach (var a in visibleViewStateAlarmLocations)
				{
					int index = a.ReadingIndex;

					// A reading index outside the alarm list is skipped. For example, an index of
					// 5 into three entries adds nothing, while flags found at valid indexes are
					// ORed together.
					if (a.ViewState.Alarms.Any() && index < a.ViewState.Alarms.Count && index > -1)
					{
						AlarmTypes alarmAtTime;
						try
						{
							alarmAtTime = a.ViewState.Alarms[index];
						}
						catch
						{
							alarmAtTime = AlarmTypes.None;
						}
						aggregate |= alarmAtTime;
					}
				}
				this.Alarms = aggregate;
			}
		}

		internal void ForcePropChanged()
		{
			OnPropertyChanged("Alarms");
		}

		private readonly IEnumerable<ViewStateAlarmLocation> _reportChildrenAlarmLocations;
		private readonly DateTime _timestamp;
		readonly object _syncObj = new object();
		private AlarmTypes _alarms = AlarmTypes.None;
	}
}
