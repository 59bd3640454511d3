/*
 * Combines the alarm flags of every visible report child, read at that child's reading index, into
 * one Alarms value and raises a change notification when it differs. The constructor aggregates
 * once, ReAggregate recomputes under a lock, and ForcePropChanged re-raises the notification
 * without recomputing.
 */
using VelleNix.Helpers;
using System.Collections.Generic;

using LORRIRIA.Reports;
using System;
using LORRIRIA.Reports.Graph;
using MTCommon;
using System.Linq;
using System.Windows;
using static VelleNix.Device;


namespace LORRIRIA.Reports.Alarms
{
    public class ReportAlarmAggregator:NotifyPropertyChangedBase
    {
        /// <summary>
        /// The enumeration is walked again on each ReAggregate call.
        /// </summary>
        private readonly IEnumerable<ViewStateAlarmLocation> _reportChildrenAlarmLocations;
        private readonly object _syncObj = new object();

        private readonly DateTime _timestamp;
        private AlarmTypes _alarms;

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
                // Equal values return early, so bindings are notified only when the combined flags
                // change.
                if (_alarms == value)
                {
                    return;
                };
                _alarms = value;
                OnPropertyChanged("Alarms");
            }
        }

        internal void ReAggregate()
        {
            lock (_syncObj)
            {

                var visibleReports = _reportChildrenAlarmLocations.Where(a => a.ViewState.Visible);
                AlarmTypes alarms = AlarmTypes.None;
                foreach (var locationPair in visibleReports)
                {
                    int readingIndex = locationPair.ReadingIndex;
                    // Only an index inside the list contributes, so a ReadingIndex of 3 with two
                    // alarms is skipped.
                    if (locationPair.ViewState.Alarms.Any() &&
                        readingIndex < locationPair.ViewState.Alarms.Count &&
                        readingIndex > -1)
                    {
                        AlarmTypes alarmType;
                        try
                        {
                            alarmType = locationPair.ViewState.Alarms[readingIndex];
                        }
                        catch
                        {
                            alarmType = AlarmTypes.None;
                        }

                        // OR-ing gives the union of all visible children's alarms, and None when
                        // nothing qualifies.
                        alarms |= alarmType;
                    }
                }

                Alarms = alarms;
            }
        }
   

        internal void ForcePropChanged()
        {
            // Notifies even when Alarms is unchanged, which the setter's equality check would
            // otherwise suppress.
            OnPropertyChanged("Alarms");
        }

    }
}
