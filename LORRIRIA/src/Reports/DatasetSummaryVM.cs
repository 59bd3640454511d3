/*
 * View model summarising one dataset over the report's date range: start, end, duration and
 * reading count come from statistic objects evaluated against a clipped dataset, and Visibility is
 * Visible while any view state of the same dataset among the report's children is visible.
 * Recalculate runs on construction, when the clip reports new values, when the children collection
 * changes and when a watched view state's Visible changes. Observers are kept per view state in a
 * dictionary guarded by a lock. Dispose detaches from the clip, the children collection and every
 * watched view state.
 */
using System;
using VelleNix;
using System.Collections.Specialized;
using System.Linq;
using LORRIRIA.Helper_Classes;
using System.Linq.Expressions;
using System.Collections.Generic;
using LORRIRIA.Reports.DSViewStates;
using LORRIRIA.Reports.Statistics.StatTypes;
using System.Windows;
using LORRIRIA.Reports.Statistics;

namespace LORRIRIA.Reports
{
    public class DatasetSummaryVM : VelleNix.Helpers.NotifyPropertyChangedBase
    {
        #region Fields

        private DatasetViewState                                _datasetViewState;
        private DataViewChildrenCollection                      _reportChildren;
        
        private readonly ClippedDatasetVM                       _clipVM;
        /// <summary>
        /// One observer per watched view state of this dataset; the key lets ChildrenChanged and
        /// Dispose find the observer to unregister.
        /// </summary>
        private readonly Dictionary<DatasetViewState, PropertyObserver<DatasetViewState>> _viewStateObservers;
        private readonly StartTimeStatistic                     _startTimeStatistic;
        private readonly EndTimeStatistic                       _endTimeStatistic;
        private readonly CountStatistic                         _countStatistic;
        private readonly DurationStatistic                      _durationStatistic;

        /// <summary>
        /// Typed as object to hold statistic results as returned; setters compare with Equals, so
        /// boxed values are compared by value, not reference.
        /// </summary>
        private object                                          _startTime;
        private object                                          _endTime;
        private object                                          _duration;
        private int                                             _readings;
        
        private Visibility                                      _visibility;

        private readonly object                                 _observerLock;

        #endregion

        #region Constructors

        public DatasetSummaryVM(DataViewChildrenCollection reportChildren, DatasetViewState datasetViewState, Grid.DateRangeViewModel dateRange)
        {
            _observerLock           = new object();
            _viewStateObservers     = new Dictionary<DatasetViewState, PropertyObserver<DatasetViewState>>();
            _reportChildren         = reportChildren;
            _datasetViewState       = datasetViewState;
            _startTimeStatistic     = new StartTimeStatistic();
            _endTimeStatistic       = new EndTimeStatistic();
            _countStatistic         = new CountStatistic();
            _durationStatistic      = new DurationStatistic();

            // The summary covers the report's date range of this view state's dataset.
            _clipVM = new ClippedDatasetVM(datasetViewState, dateRange);
            _clipVM.ValuesUpdateEvent += ValuesUpdated;
            _reportChildren.CollectionChanged += ChildrenChanged;

            // Watches the view states of this dataset already present; later ones arrive through
            // ChildrenChanged.
            foreach (var c in _reportChildren.OfType<DatasetViewState>().Where(d => d.Dataset == _datasetViewState.Dataset))
                AddObserver(c);

            Recalculate();
        }

        #endregion

        #region Public Properties

        public Dataset Dataset => _datasetViewState.Dataset;

        public object StartTime
        {
            get
            { return _startTime; }
            set
            {
                if (Equals(_startTime, value))
                    return;
                _startTime = value;
                OnPropertyChanged(PropertyName(() => StartTime));
            }
        }

        public object EndTime
        {
            get { return _endTime; }
            set
            {
                if (Equals(_endTime, value))
                    return;
                _endTime = value;
                OnPropertyChanged(PropertyName(() => EndTime));
            }
        }

        public int Readings
        {
            get { return _readings; }
            set
            {
                if (Equals(_readings, value))
                    return;
                _readings = value;
                OnPropertyChanged(PropertyName(() => Readings));
            }
        }

        public Visibility Visibility
        {
            get { return _visibility; }
            set
            {
                if (Equals(_visibility, value))
                    return;
                _visibility = value;
                OnPropertyChanged(PropertyName(() => Visibility));
            }
        }

        public object Duration
        {
            get { return _duration; }
            set
            {
                if (Equals(_duration, value))
                    return;
                _duration = value;
                OnPropertyChanged(PropertyName(() => Duration));
            }
        }

        #endregion

        #region Public Methods
        
        /// <summary>
        /// Passes null as the property name; when raised that way, WPF bindings treat every
        /// property as changed.
        /// </summary>
        internal void Refresh()
        {
            OnPropertyChanged(null);
        }

        /// <summary>
        /// Stops following the report's children, their visibility and the date range.
        /// </summary>
        public void Dispose()
        {
            _clipVM.ValuesUpdateEvent -= ValuesUpdated;
            _reportChildren.CollectionChanged -= ChildrenChanged;
            // Keys are copied first because RemoveObserver deletes entries from the dictionary
            // being enumerated.
            foreach (var state in _viewStateObservers.Keys.ToList())
                RemoveObserver(state);
            _clipVM.Dispose();
        }

        #endregion

        #region Private Methods

        private static string PropertyName<T>(Expression<Func<T>> property)
        {
            // The lambda body must be a plain member access such as () => StartTime; any other
            // shape makes the cast throw.
            return ((MemberExpression)property.Body).Member.Name;
        }


        private void Recalculate()
        {
            // All four statistics are read from the same clip with the same false flag, so they
            // describe one date range.
            StartTime   = _startTimeStatistic.GetResult(_clipVM, false);
            EndTime     = _endTimeStatistic.GetResult(_clipVM, false);
            Duration    = _durationStatistic.GetResult(_clipVM, false);
            Readings    = (int)_countStatistic.GetResult(_clipVM, false);

            // Counts over a snapshot of the children; one visible view state of this dataset is
            // enough for Visible. Collapsed removes this summary from the collection's visible
            // count and time range.
            Visibility  = _reportChildren.ToArray().OfType<DatasetViewState>().Count(c => c.Visible && c.Dataset == _datasetViewState.Dataset) > 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        private void ValuesUpdated(object sender, EventArgs e)
        {
            Recalculate();
        }

        private void ChildrenChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Without a view state there is no dataset to match children against, so the event is
            // ignored.
            if(_datasetViewState == null)
                return;

            // Old items are handled before new ones, so replacing a view state with itself
            // unregisters it and registers it again without a duplicate key.
            if (e.OldItems != null)
                foreach (var c in e.OldItems.OfType<DatasetViewState>().Where(d => d.Dataset == _datasetViewState.Dataset))
                    RemoveObserver(c);

            if (e.NewItems != null)
                foreach (var c in e.NewItems.OfType<DatasetViewState>().Where(d => d.Dataset == _datasetViewState.Dataset))
                    AddObserver(c);

            Recalculate();
        }

        private void AddObserver(DatasetViewState state)
        {
            // Recalculate reruns each time the view state's Visible changes. Dictionary.Add throws
            // if the same view state is already watched.
            var observer = new PropertyObserver<DatasetViewState>(state);

            observer.RegisterHandler(d => d.Visible, d => Recalculate());

            lock (_observerLock)
            {
                _viewStateObservers.Add(state, observer);
            }
        }

        private void RemoveObserver(DatasetViewState state)
        {
            lock (_observerLock)
            {
                // A view state that was never watched is ignored, so removing unrelated or
                // repeated items has no effect.
                if (_viewStateObservers.ContainsKey(state))
                {
                    var observer = _viewStateObservers[state];

                    // Unregisters the Visible handler before the observer is dropped, so the view
                    // state no longer triggers Recalculate.
                    observer.UnregisterHandler(bs => bs.Visible);

                    _viewStateObservers.Remove(state);
                }
            }
        }

        #endregion
    }
}
