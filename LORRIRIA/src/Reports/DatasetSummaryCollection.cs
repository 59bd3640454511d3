/*
 * Holds the summary view models of a report and keeps three aggregates over the visible ones:
 * their count, the earliest start and the latest end. Added items are subscribed to, removed ones
 * unsubscribed and disposed, and any add, remove or item property change recomputes all three. The
 * private setters raise change notifications only when the value differs.
 */
using System.Collections.ObjectModel;
using System;
using System.Linq;
using System.Windows;
using System.ComponentModel;

namespace LORRIRIA.Reports
{
    public class DatasetSummaryCollection : ObservableCollection<DatasetSummaryVM>
    {
        #region Fields

        private int      _visibleCount;
        private DateTime _startTime;
        private DateTime _endTime;

        #endregion

        #region Public Properties

        public int VisibleCount
        {
            get { return _visibleCount; }
            private set
            {
                if (Equals(_visibleCount, value))
                    return;
                _visibleCount = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(VisibleCount)));
            }
        }

        public DateTime StartTime
        {
            get { return _startTime; }
            private set
            {
                if (Equals(_startTime, value))
                    return;
                _startTime = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(StartTime)));
            }
        }

        public DateTime EndTime
        {
            get { return _endTime; }
            private set
            {
                if(_endTime.Equals(value))
                    return;
                _endTime = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(EndTime)));
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Makes bindings re-read StartTime and EndTime even when unchanged and asks each item to
        /// re-announce its properties; ToArray iterates a snapshot, so changes to the collection
        /// during an item refresh cannot break the loop.
        /// </summary>
        internal void Refresh()
        {
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(StartTime)));
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(EndTime)));
            foreach (var dsVM in this.ToArray())
                dsVM.Refresh();
        }

        #endregion

        #region Private Methods

        protected override void OnCollectionChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            base.OnCollectionChanged(e);
            // Move events list the same items as both new and old, so they are skipped; otherwise
            // items still in the collection would be unsubscribed and disposed.
            if (e.NewItems != null && e.Action != System.Collections.Specialized.NotifyCollectionChangedAction.Move)
                foreach (DatasetSummaryVM d in e.NewItems)
                    d.PropertyChanged += SummaryChanged;

            if (e.OldItems != null && e.Action != System.Collections.Specialized.NotifyCollectionChangedAction.Move)
                foreach (DatasetSummaryVM d in e.OldItems)
                {
                    d.PropertyChanged -= SummaryChanged;
                    // An item can still be present after a removal, for example when it was added
                    // twice, so it is disposed only once no copy remains.
                    if (!Contains(d))
                        d.Dispose();
                }
            UpdateProperties();
        }

        /// <summary>
        /// Runs on every property change of every item, not only visibility or times, and
        /// recomputes all aggregates.
        /// </summary>
        private void SummaryChanged(object sender, EventArgs e)
        {
            UpdateProperties();
        }

        private void UpdateProperties()
        {
            // Deferred query, evaluated again by Count, Any and the filters below.
            var noHiddenDS = this.Where(a => a.Visibility == Visibility.Visible);
            VisibleCount = noHiddenDS.Count();
            if (noHiddenDS.Any())
            {
                var startTimesOnly = noHiddenDS.Where(a => a.StartTime is DateTime);
                var endTimesOnly = noHiddenDS.Where(a => a.EndTime is DateTime);
                // Only items whose object-typed times hold a DateTime take part. Times are
                // compared in UTC and returned as local: visible starts of 09:00 and 08:30 local
                // give 08:30. If none hold a DateTime, the value falls back to DateTime.MinValue.
                StartTime = startTimesOnly.Any() ? startTimesOnly.Min(a => ((DateTime) a.StartTime).ToUniversalTime()).ToLocalTime() : DateTime.MinValue;
                EndTime   = endTimesOnly.Any()   ? endTimesOnly.Max(a => ((DateTime)a.EndTime).ToUniversalTime()).ToLocalTime()     : DateTime.MinValue; 
            }
            else
            {
                StartTime   = DateTime.MinValue;
                EndTime     = DateTime.MinValue;
            }
        }

        #endregion
    }

}
