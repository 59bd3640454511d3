/*
 * Exposes summary values for one dataset in a report (start time, end time, duration and reading
 * count), taken from statistics evaluated over a clipped dataset view model, plus whether to show
 * the summary at all. Visibility is Visible only while at least one DatasetViewState in the
 * report's children belongs to the same dataset and is visible. ChildrenChanged keeps a property
 * observer on each matching child's Visible flag, and every observer callback, collection change
 * or value update runs Recalculate, which refreshes all five properties. Observers are kept in a
 * dictionary keyed by view state and guarded by a lock.
 */
using VelleNix;
using VelleNix.Units;
using MTCommon;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Reports.DSViewStates;
using LORRIRIA.Reports.Statistics;
using LORRIRIA.Reports.Statistics.StatTypes;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;

namespace LORRIRIA.Reports
{
    public class DatasetSummaryVM : NotifyPropertyChangedBase
    {
        /// <summary>
        /// Reads through the view state, so it throws if _datasetViewState is null.
        /// </summary>
        public Dataset Dataset => _datasetViewState.Dataset;

        public object StartTime
        {
            get { return _startTime; }
            set
            {
                // Each setter raises a change notification only when the value actually differs,
                // so a Recalculate that produces the same results triggers no binding updates.
                if (Equals(_startTime, value)) return;
                _startTime = value;
                OnPropertyChanged(nameof(StartTime));
            }
        }

        public object EndTime
        {
            get { return _endTime; }
            set
            {
                if (Equals(_endTime, value)) return;
                _endTime = value;
                OnPropertyChanged(nameof(EndTime));
            }
        }

        public int Readings
        {
            get { return _readings; }
            set
            {
                if (Equals(_readings, value)) return;
                _readings = value;
                OnPropertyChanged(nameof(Readings));
            }
        }

        public Visibility Visibility
        {
            get { return _visibility; }
            set
            {
                if (Equals(_visibility, value)) return;
                _visibility = value;
                OnPropertyChanged(nameof(Visibility));
            }
        }

        public object Duration {
            get { return _duration; }
            set
            {
                if (Equals(_duration, value)) return;
                _duration = value;
                OnPropertyChanged(nameof(Duration));
            }
        }

        /// <summary>
        /// Passing null as the property name tells WPF bindings that every property changed, so all
        /// displayed values are re-read and reformatted.
        /// </summary>
        internal void RefreshLocalization() => OnPropertyChanged(null);

        private void Recalculate()
        {
            StartTime = _startTimeStatistic.GetResult(_clipVM);
            EndTime = _endTimeStatistic.GetResult(_clipVM);
            Duration = _durationStatistic.GetResult(_clipVM);
            Readings = (int)_countStatistic.GetResult(_clipVM);
            // ToArray takes a snapshot of the children before filtering, so the count is taken
            // over a fixed copy rather than the live collection.
            Visibility = (_reportChildren.ToArray().OfType<DatasetViewState>().Count(c => c.Visible && c.Dataset == _datasetViewState.Dataset) > 0) ? Visibility.Visible : Visibility.Collapsed;
        }

        private void ValuesUpdated(object sender, EventArgs e)
        {
            Recalculate();
        }

        private void ChildrenChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // With no view state there is no dataset to compare against, so observers are neither
            // added nor removed and nothing is recalculated.
            if (_datasetViewState == null)
                return;

            // Removals are handled before additions, so a replace event that carries the same
            // state in both lists ends with one observer, not a duplicate-key failure.
            if (e.OldItems != null)
                foreach (var ch in e.OldItems.OfType<DatasetViewState>()
                    .Where(d => d.Dataset == _datasetViewState.Dataset))
                    RemoveObserver(ch);

            if (e.NewItems != null)
                foreach (var ch in e.NewItems.OfType<DatasetViewState>().Where(d => d.Dataset == _datasetViewState.Dataset))
                    AddObserver(ch);

            Recalculate();
        }

        private void AddObserver(DatasetViewState state)
        {
            var observer = new PropertyObserver<DatasetViewState>(state).RegisterHandler(
                _ => _.Visible, _ =>
                {
                    Recalculate();
                });

            // Dictionary.Add throws if the same state is added twice without first being removed.
            lock (_observerLock)
                _viewStateObservers.Add(state, observer);
        }

        private void RemoveObserver(DatasetViewState state)
        {
            lock (_observerLock)
            {
                // A state without an observer is ignored, so removing a child that was never
                // matched or was already removed does nothing.
                if (!_viewStateObservers.ContainsKey(state)) return;
                _viewStateObservers[state].UnregisterHandler(_ => _.Visible);
                _viewStateObservers.Remove(state);
            }
        }

        #region Private Variables

        #region Observers

        /// <summary>
        /// The view state whose Dataset decides which report children are observed and counted for
        /// visibility.
        /// </summary>
        private DatasetViewState _datasetViewState;
        private DataViewChildrenCollection _reportChildren;

        /// <summary>
        /// Supplies the data that every statistic is evaluated against in Recalculate.
        /// </summary>
        private readonly ClippedDatasetVM _clipVM;
        /// <summary>
        /// Maps each observed view state to its observer so RemoveObserver can unregister the
        /// Visible handler; access goes through _observerLock.
        /// </summary>
        private readonly Dictionary<DatasetViewState, PropertyObserver<DatasetViewState>> _viewStateObservers;

        private readonly StartTimeStatistic _startTimeStatistic;
        private readonly EndTimeStatistic _endTimeStatistic;
        private readonly CountStatistic _countStatistic;
        private readonly DurationStatistic _durationStatistic;

        #endregion

        private object _startTime;
        private object _endTime;
        private object _duration;
        /// <summary>
        /// Set from the count statistic's result by a cast to int.
        /// </summary>
        private int _readings;
        private Visibility _visibility;
        private readonly object _observerLock;

        #endregion

    }
}
