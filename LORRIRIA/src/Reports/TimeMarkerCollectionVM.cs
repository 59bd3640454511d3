/*
 * Backs an editor for a report's collection of time markers, exposing add and remove commands and
 * the selected marker to the view. Adding places a new marker after the latest existing one, and
 * removing moves the selection to a neighbouring marker. Both steps write an audit trail entry
 * naming the collection and the report. A new view model seeds an empty collection with one
 * marker, and removal is enabled only while more than one marker remains.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObdaLio.Helpers;
using ObdaLio.ViewModels;
using LORRIRIA.Reports.Graph;
using LORRIRIA.Properties;
using LORRIRIA.Security;

namespace LORRIRIA.Reports
{
    public class TimeMarkerCollectionVM : ViewModelBase<TimeMarkerCollection>
    {
        private readonly RelayCommand _addLineCommand;
        private readonly RelayCommand _removeLineCommand;
        private TimeMarker _selectedItem;
        private readonly MTReport _report;

        /// <summary>
        /// Maps the two label positions offered to the view onto localized display text; other
        /// positions have no entry here.
        /// </summary>
        private readonly Dictionary<GraphLineLabelPosition, string> _positionDisplayOptions = new Dictionary<GraphLineLabelPosition, string>()
        {
            {GraphLineLabelPosition.TopLeft, Resources.Left},
            {GraphLineLabelPosition.BottomRight, Resources.Right}
        };

        public TimeMarkerCollectionVM(TimeMarkerCollection item, MTReport report) : base(item)
        {
            _report = report;
            _addLineCommand = new RelayCommand(DoAdd);
            _removeLineCommand = new RelayCommand(DoRemove, CanRemove);

            // An empty collection gets one marker at the report start time; this also writes an
            // audit entry and selects that marker.
            if (item.Markers.Count == 0)
            {
                DoAdd(null);
            }
        }

        public Dictionary<GraphLineLabelPosition, string> PositionDisplayOptions
        {
            get { return _positionDisplayOptions; }
        }

        public RelayCommand AddLineCommand
        {
            get { return _addLineCommand; }
        }

        public RelayCommand RemoveLineCommand
        {
            get { return _removeLineCommand; }
        }

        public TimeMarker SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                _selectedItem = value;
                OnPropertyChanged("SelectedItem");
            }
        }

        public MTReport Report
        {
            get { return _report; }
        }

        /// <summary>
        /// The first marker starts at the report start time; each later one starts one minute after
        /// the latest existing marker.
        /// </summary>
        private void DoAdd(object obj)
        {
            TimeMarker timeMarker = new TimeMarker();
            if (Item.Markers.Count == 0)
            {
                timeMarker.Time = _report.StartTime;
            }
            else
            {
                // Ordering by UTC finds the latest marker even when the list is not in time order,
                // e.g. markers at 10:05 and 09:50 give 10:05, so the new marker gets 10:06 local
                // time.
                TimeMarker last = Item.Markers.OrderBy(a => a.Time.ToUniversalTime()).LastOrDefault();

                timeMarker.Time = last.Time.ToUniversalTime().AddMinutes(1).ToLocalTime();
            }

            // The new marker inherits the collection's label and time display settings.
            timeMarker.DisplayLabel = Item.DisplayLabel;
            timeMarker.DisplayTime = Item.DisplayTime;

            Item.Markers.Add(timeMarker);
            Secure.WriteToAuditTrail(string.Format(AuditTrailRes.AddedTimeMarkerToCollectionFormat, Item.Name, Report.Title));
            SelectedItem = timeMarker;
        }

        /// <summary>
        /// Removal needs a selection and must leave at least one marker in the collection.
        /// </summary>
        private bool CanRemove(object obj)
        {
            return SelectedItem != null && Item.Markers.Count > 1;
        }

        private void DoRemove(object obj)
        {
            if (SelectedItem != null)
            {
                TimeMarker toRemove = SelectedItem;
                // The index is taken before removal so the selection can move to whichever marker
                // slides into that slot.
                int currentIndex = Item.Markers.IndexOf(toRemove);
                Item.Markers.Remove(toRemove);
                Secure.WriteToAuditTrail(string.Format(AuditTrailRes.RemovedTimeMarkerFromCollectionFormat, toRemove.Label, Item.Name, Report.Title));

                // Example: removing B from A,B,C (index 1) selects C; removing C (index 2) leaves
                // two markers, so index 2 is out of range and the new last, B, is selected; an
                // emptied list selects null.
                if (currentIndex > Item.Markers.Count - 1 || currentIndex < 0 || Item.Markers.Count == 0)
                {
                    SelectedItem = Item.Markers.LastOrDefault();
                }
                else
                {
                    SelectedItem = Item.Markers[currentIndex];
                }
            }
        }
    }
}
