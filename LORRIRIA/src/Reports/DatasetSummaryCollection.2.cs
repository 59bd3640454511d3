/*
 * Keeps a count of visible dataset summaries and their earliest start and latest end times up to
 * date. Each collection change subscribes to the added items' PropertyChanged events, unsubscribes
 * and disposes removed items, and then recomputes the totals. A property change on any item also
 * recomputes them. The setters raise a notification only when the value actually changes.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace LORRIRIA.Reports
{
    public class DatasetSummaryCollection : ObservableCollection<DatasetSummaryVM>
    {
        private int _visibleCount;
        private DateTime _startTime;
        private DateTime _endTime;

        /// <summary>
        /// Gets the count of visible datasets
        /// </summary>
        public int VisibleCount
        {
            get { return _visibleCount; }
            private set
            {
                if (Equals(_visibleCount, value)) return;
                _visibleCount = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(VisibleCount)));
            }
        }

        /// <summary>
        /// Gets the minimum start time of any Dataset.
        /// </summary>
        public DateTime StartTime
        {
            get { return _startTime; }
            private set
            {
                if (Equals(_startTime, value)) return;
                _startTime = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(StartTime)));
            }
        }

        /// <summary>
        /// Gets the maximum end time of any Dataset
        /// </summary>
        public DateTime EndTime
        {
            get { return _endTime; }
            private set
            {
                if (_endTime.Equals(value)) return;
                _endTime = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(EndTime)));
            }
        }

        /// <summary>
        /// Raises StartTime and EndTime notifications without changing their values, so bindings
        /// read them again, then passes the refresh on to each item.
        /// </summary>
        internal void RefreshLocalization()
        {
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(StartTime)));
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(EndTime)));

            // Loops over a copied array, so a change to the collection during an item's refresh
            // cannot break the loop.
            foreach (DatasetSummaryVM datasetSummary in this.ToArray())
                datasetSummary.RefreshLocalization();
        }

        /// <summary>
        /// Move actions are skipped because a moved item appears in both NewItems and OldItems;
        /// without the check it would be unsubscribed and disposed while still in the collection.
        /// </summary>
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnCollectionChanged(e);

            // Monitor changes in each item property
            if (e.NewItems != null && e.Action != NotifyCollectionChangedAction.Move)
                foreach (DatasetSummaryVM item in e.NewItems)
                    item.PropertyChanged += SummaryChanged;

            // Stop monitoring changes in each old item property
            if (e.OldItems != null && e.Action != NotifyCollectionChangedAction.Move)
                foreach (DatasetSummaryVM item in e.OldItems)
                {
                    item.PropertyChanged -= SummaryChanged;
                    // Removing an item from the collection disposes it, so callers must not reuse
                    // it afterwards.
                    item.Dispose();
                }

            UpdateProperties();
        }

        /// <summary>
        /// Any property change on any item recomputes all three totals over the whole collection.
        /// </summary>
        private void SummaryChanged(object sender, EventArgs e)
        {
            UpdateProperties();
        }

        private void UpdateProperties()
        {
            var visibleDatasets = this.Where(a => a.Visibility == Visibility.Visible);

            VisibleCount = visibleDatasets.Count();
            
            if (visibleDatasets.Any())
            {
                var datasetsWithStart = visibleDatasets.Where(a => a.StartTime is DateTime);
                var datasetsWithEnd = visibleDatasets.Where(a => a.EndTime is DateTime);

                // Times are compared in UTC, so different DateTime kinds line up: local 10:00 at
                // UTC+2 (08:00Z) comes before UTC 09:00 and is returned as 10:00 local.
                StartTime = datasetsWithStart.Any() ? datasetsWithStart.Min(a => ((DateTime) a.StartTime).ToUniversalTime()).ToLocalTime() : DateTime.MinValue;
                EndTime = datasetsWithEnd.Any() ? datasetsWithEnd.Max(a => ((DateTime) a.EndTime).ToUniversalTime()).ToLocalTime() : DateTime.MinValue;
            }
            else
            {
                // DateTime.MinValue means no time when no dataset is visible.
                StartTime = DateTime.MinValue;
                EndTime = DateTime.MinValue;
            }
        }
    }
}
