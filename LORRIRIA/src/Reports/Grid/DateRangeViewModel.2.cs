/*
 * Keeps a report grid's start date, end date and time visibility in step with a shared
 * DataViewChildrenCollection, as local dates and as UTC tick counts for binding. The first
 * constructor observes the collection's StartTime, EndTime and TimeVisibility and pulls them in
 * through UpdateTimes. The property setters write changes back to the collection and raise
 * notifications, and their equality checks end the round trip. Zoom and the ZoomSliceToExtents
 * command fit the range to the visible children's data. Serialization hooks save each date's UTC
 * offset and reapply it on load.
 */
using VelleNix.Helpers;
namespace LORRIRIA.Reports.Grid
{
    #region Using

    using VelleNix;

    using MTCommon;

    using ObdaLio.Helpers;

    using LORRIRIA.Helper_Classes;
    using LORRIRIA.Reports.DSViewStates;

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Windows.Input;

    #endregion Using

    [Serializable]
    public class DateRangeViewModel : NotifyPropertyChangedBase, IDisposable
    {
        /// <summary>
        /// The datasets visible in the curve graph
        /// </summary>
        [NonSerialized]
        private readonly DataViewChildrenCollection _children;

        /// <summary>
        /// Observer used to detect changes in the time range and its visibility
        /// </summary>
        [NonSerialized]
        private PropertyObserver<DataViewChildrenCollection> _observer;

        [NonSerialized]
        private ICommand _ZoomSliceToExtents;

        /// <summary>
        /// UTC offset of the start date, filled while serializing only when the collection has
        /// children.
        /// </summary>
        private TimeSpan? _dateOffset;

        private TimeSpan? _endDateOffset;

        private bool _Visible;

        private DateTime _StartDate;

        private DateTime _EndDate;

        private double _EndTicks;

        private double _StartTicks;

        public DateRangeViewModel(DataViewChildrenCollection children)
        {
            _children = children;
            //Subscribe to time changes
            _observer = new PropertyObserver<DataViewChildrenCollection>(children)
                .RegisterHandler(n => n.StartTime, nullObj => UpdateTimes())
                .RegisterHandler(n => n.EndTime, nullObj => UpdateTimes())
                .RegisterHandler(n => n.TimeVisibility, nullObj => UpdateTimes());

            // The zoom command can run only while the time range is visible.
            this.ZoomSliceToExtents = new RelayCommand(ZoomToExtents, val => Visible);

            UpdateTimes();
        }

        /// <summary>
        /// This overload stores the collection and zoom command but leaves the observer unset, so
        /// changes made on the collection are not picked up.
        /// </summary>
        public DateRangeViewModel(DataViewChildrenCollection children, DateTime start, DateTime end, bool isVisible)
        {
            _children = children;
            this.ZoomSliceToExtents = new RelayCommand(ZoomToExtents, val => Visible);
            _StartDate = start;
            _EndDate = end;
            // Fields are set directly, bypassing the setters, so the collection is not written,
            // nothing is notified and StartTicks and EndTicks stay zero.
            _Visible = isVisible;
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // Reinterprets the saved start date with its saved offset and recomputes its UTC
            // ticks; with no saved offset the deserialized fields are kept as they are.
            if (_dateOffset.HasValue)
            {
                _StartDate = _StartDate.ToActualLocalTime(_dateOffset.Value);
                _StartTicks = _StartDate.ToUniversalTime().Ticks;
            }
            if (_endDateOffset.HasValue)
            {
                _EndDate = _EndDate.ToActualLocalTime(_endDateOffset.Value);
                _EndTicks = _EndDate.ToUniversalTime().Ticks;
            }
        }

        [OnSerializing]
        private void OnSerializing(StreamingContext context)
        {
            // An unset start or end is first filled from the visible children's extents, when any
            // of them have times.
            if (_StartDate == default(DateTime) || _EndDate == default(DateTime))
            {
                ZoomSliceToExtents.Execute(null);
            }
            if (_children.Any())
            {
                // A DateTimeOffset built from a Local or Unspecified date takes the local offset,
                // and from a Utc date takes zero.
                _dateOffset = new DateTimeOffset(_StartDate).Offset;
                _endDateOffset = new DateTimeOffset(_EndDate).Offset;
            }
        }

        private void ZoomToExtents(object nullObj)
        {
            // Only visible children with at least one time count; the range runs from the earliest
            // first time to the latest last time, both in UTC.
            IEnumerable<ViewStateBase> visibleAndHasTime = _children?.Where(a => a.Time.Count > 0 && a.Visible);
            if (visibleAndHasTime != null && visibleAndHasTime.Any())
            {
                DateTime min = visibleAndHasTime.Min(a => a.Time.First().ToUniversalTime());
                DateTime max = visibleAndHasTime.Max(a => a.Time.Last().ToUniversalTime());
                Zoom(min, max, visibleAndHasTime);
            }
        }

        /// <summary>
        /// Sets the range to the given UTC bounds converted to local time. When the children
        /// include datasets, a bound that RoundDate on the stored collection moves inward (a later
        /// start or an earlier end) is pushed outward by one interval of the fastest reading rate.
        /// </summary>
        public void Zoom(DateTime startTimeUtc, DateTime endTimeUtc, IEnumerable<ViewStateBase> children)
        {
            #region Set StartDate

            //Get only datasets
            List<Dataset> datasets = new List<Dataset>();
            datasets.AddRange(children.OfType<DatasetViewState>().Select(a => a.Dataset));
            // Math channels add every dataset they draw on; overlaps with direct datasets are
            // removed by the Distinct below.
            datasets.AddRange(children.OfType<ViewStateMathChannel>().SelectMany(a => a.Datasets).Distinct());
            if (datasets.ListAny())
            {
                // Padding is one interval of the fastest reading rate. The whole rate counts, so a
                // 1 min 30 s rate gives 90 s, or 900,000,000 ticks.
                long tick = (long)(datasets.Distinct().Min(a => a.Device.ReadingRate.Seconds) * TimeSpan.TicksPerSecond);
                //get start of visible curves
                DateTime start = _children.RoundDate(startTimeUtc);
                // Example: with a 10 s padding, a start of 12:00:03 that rounds to 12:00:05
                // becomes 11:59:53; if it rounds to 12:00:00 it is kept.
                if (start > startTimeUtc)
                {
                    startTimeUtc = startTimeUtc.AddTicks(-tick);
                }
                //get end of visible curves
                DateTime end = _children.RoundDate(endTimeUtc);
                if (end < endTimeUtc)
                {
                    endTimeUtc = endTimeUtc.AddTicks(tick);
                }
            }
            #endregion

            //convert to local time
            DateTime newStart = startTimeUtc.ToLocalTime();
            DateTime newEnd = endTimeUtc.ToLocalTime();
            this.StartDate = newStart;
            this.EndDate = newEnd;
            StartDate = newStart;
            EndDate = newEnd;
        }

        /// <summary>
        /// Called by the observer on any of the three changes; the setters ignore values already
        /// equal.
        /// </summary>
        public void UpdateTimes()
        {
            StartDate = _children.StartTime;
            EndDate = _children.EndTime;
            Visible = _children.TimeVisibility;
        }

        #region Properties

        public ICommand ZoomSliceToExtents { get { return _ZoomSliceToExtents; } private set { _ZoomSliceToExtents = value; } }

        public bool Visible
        {
            get
            {
                return _Visible;
            }
            set
            {
                if (value == _Visible) return;
                _Visible = value;
                // With the observer active, this write brings UpdateTimes back, which finds the
                // value unchanged and stops.
                _children.TimeVisibility = _Visible;
                OnPropertyChanged("Visible");
            }
        }

        public DateTime StartDate
        {
            get
            {
                return _StartDate;
            }
            set
            {
                if (value == _StartDate) return;
                _StartDate = value;
                // Ticks are UTC, so a local 12:00 at UTC+2 stores the ticks of 10:00.
                _StartTicks = _StartDate.ToUniversalTime().Ticks;
                _children.StartTime = _StartDate;
                OnPropertyChanged("StartDate");
                OnPropertyChanged("StartTicks");
            }
        }

        public DateTime EndDate
        {
            get
            {
                return _EndDate;
            }
            set
            {
                if (value == _EndDate) return;
                _EndDate = value;
                _EndTicks = _EndDate.ToUniversalTime().Ticks;
                _children.EndTime = _EndDate;
                OnPropertyChanged("EndDate");
                OnPropertyChanged("EndTicks");
            }
        }

        public double EndTicks
        {
            get { return _EndTicks; }
            set
            {
                if (value == _EndTicks) return;
                _EndTicks = value;
                // These ticks make an Unspecified-kind DateTime, which ToLocalTime treats as UTC,
                // giving the local date; the EndDate setter then recomputes the ticks from it.
                var date = new DateTime((long)_EndTicks);
                EndDate = date.ToLocalTime();
                OnPropertyChanged("EndTicks");
            }
        }

        public double StartTicks
        {
            get { return _StartTicks; }
            set
            {
                if (value == _StartTicks) return;
                _StartTicks = value;
                var date = new DateTime((long)_StartTicks);
                // Same conversion as EndTicks: UTC ticks become a local StartDate, whose setter
                // writes the collection.
                StartDate = date.ToLocalTime();
                OnPropertyChanged("StartTicks");
            }
        }

        #endregion Properties

        public void Dispose()
        {
            // Only the first constructor creates an observer; clearing it makes a later call do
            // nothing.
            if (_observer != null)
            {
                _observer.UnregisterHandler(n => n.StartTime);
                _observer.UnregisterHandler(n => n.EndTime);
                _observer.UnregisterHandler(n => n.TimeVisibility);
                _observer = null;
            }
        }
    }

}
