/*
 * Backs an editor for a report's collection of time markers. The add and remove commands change
 * the collection's marker list, write an audit trail entry naming the collection and report, and
 * move the selection to the affected marker. The constructor seeds one marker when the list is
 * empty, and removal is offered only while more than one marker remains.
 */
using ObdaLio.Helpers;
using ObdaLio.ViewModels;
using LORRIRIA.Reports.Graph;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace LORRIRIA.Reports
{
    public class TimeMarkerCollectionVM : ViewModelBase<TimeMarkerCollection>
    {
        private readonly RelayCommand _addLineCommand;
        private readonly RelayCommand _removeLineCommand;
        private TimeMarker _selectedItem;
        private readonly MTReport _report;
        /// <summary>
        /// Only these two label positions are offered for display, each paired with its localized
        /// text.
        /// </summary>
        private readonly Dictionary<GraphLineLabelPosition, string> _positionDisplayOptions = new Dictionary<GraphLineLabelPosition, string>()
        {
            { GraphLineLabelPosition.TopLeft, Properties.Resources.Left },
            { GraphLineLabelPosition.BottomRight, Properties.Resources.Right }
        };

        public TimeMarkerCollectionVM(TimeMarkerCollection item, MTReport report) : base(item)
        {
            _report = report;
            _addLineCommand = new RelayCommand(DoAdd);
            _removeLineCommand = new RelayCommand(DoRemove, CanRemove);
            // An empty collection gets a first marker at once, so the editor always opens with
            // something to select.
            if (item.Markers.Count == 0)
            {
                DoAdd(null);
            }
        }

        public Dictionary<GraphLineLabelPosition, string> PositionDisplayOptions => _positionDisplayOptions;
        public RelayCommand AddLineCommand => _addLineCommand;
        public RelayCommand RemoveLineCommand => _removeLineCommand;
        public TimeMarker SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                _selectedItem = value;
                OnPropertyChanged(nameof(SelectedItem));
            }
        }
        public MTReport Report => _report;

        private void DoAdd(object obj)
        {
            var newMarker = new TimeMarker();
            // The first marker starts at the report's start time.
            if (Item.Markers.Count == 0)
            {
                newMarker.Time = _report.StartTime;
            }
            else
            {
                // Markers are ordered and stepped in UTC, so the one-minute gap is a real minute
                // even across a local clock shift; a latest marker at 10:05 gives a new one at
                // 10:06.
                var nextTime = Item.Markers.OrderBy(a => a.Time.ToUniversalTime()).LastOrDefault();
                newMarker.Time = nextTime.Time.ToUniversalTime().AddMinutes(1).ToLocalTime();
            }
            // A new marker takes on the collection's current label and time display settings.
            newMarker.DisplayLabel = Item.DisplayLabel;
            newMarker.DisplayTime = Item.DisplayTime;
            Item.Markers.Add(newMarker);
            Security.Secure.WriteToAuditTrail(string.Format(Properties.AuditTrailRes.AddedTimeMarkerToCollectionFormat, Item.Name, Report.Title));
            SelectedItem = newMarker;
        }

        private bool CanRemove(object obj)
        {
            // Requiring a second marker keeps the last one from being removed through the command.
            return SelectedItem != null && Item.Markers.Count > 1;
        }

        private void DoRemove(object obj)
        {
            if (SelectedItem != null)
            {
                var selected = SelectedItem;
                // The index is read before removal so the selection can move to the marker that
                // slides into the same slot.
                var index = Item.Markers.IndexOf(selected);
                Item.Markers.Remove(selected);
                Security.Secure.WriteToAuditTrail(string.Format(Properties.AuditTrailRes.RemovedTimeMarkerFromCollectionFormat, selected.Label, Item.Name, Report.Title));
                // Removing index 1 of three markers selects the former third marker, now at index
                // 1; removing index 2 of three leaves two, so 2 is past the end and the last
                // marker is selected.
                if(index > Item.Markers.Count - 1 || index < 0 || Item.Markers.Count == 0)
                {
                    SelectedItem = Item.Markers.LastOrDefault();
                }
                else
                {
                    SelectedItem = Item.Markers[index];
                }
            }
        }
    }
}
