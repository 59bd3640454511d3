/*
 * Keeps a start date, end date and visibility flag in step with a DataViewChildrenCollection, and
 * exposes each date both as a DateTime and as UTC ticks held in a double. Setters write through to
 * the collection and raise change notifications. The first constructor also watches the collection
 * and copies its values back through UpdateTimes. Zoom sets the range to span the channel data.
 * Serialization hooks record each date's local UTC offset before saving, then reapply it and
 * recompute the ticks after loading.
 */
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

namespace LORRIRIA.Reports.Grid
{
    [Serializable]
    public class DateRangeViewModel : NotifyPropertyChangedBase, IDisposable
    {
        [NonSerialized]
        private readonly DataViewChildrenCollection _children;

        [NonSerialized]
        private PropertyObserver<DataViewChildrenCollection> _observer;

        [NonSerialized]
        private ICommand _ZoomSliceToExtents;

        /// <summary>
        /// Local zone offsets at the start and end dates; null until OnSerializing captures them
        /// for a non-empty collection, and applied on load only when present.
        /// </summary>
        private TimeSpan? _dateOffset;
        private TimeSpan? _endDateOffset;
        private Boolean _Visible;
        private DateTime _StartDate;
        private DateTime _EndDate;
        /// <summary>
        /// UTC tick counts matching _EndDate and _StartDate, stored as double; each date setter
        /// recomputes them so the two forms stay equal.
        /// </summary>
        private double _EndTicks;
        private double _StartTicks;

        public DateRangeViewModel(DataViewChildrenCollection children)
        {
            _children = children;
            _observer = new PropertyObserver<DataViewChildrenCollection>(children);
            // A change to any of the three collection properties re-reads all of them; the
            // equality checks in the setters end the loop when the value written back is
            // unchanged.
            _observer.RegisterHandler(a => a.StartTime, n => UpdateTimes());
            _observer.RegisterHandler(a => a.EndTime, n => UpdateTimes());
            _observer.RegisterHandler(a => a.TimeVisibility, n => UpdateTimes());

            ZoomSliceToExtents = new RelayCommand(ZoomToExtents, val => Visible);
            UpdateTimes();
        }

        /// <summary>
        /// Takes the values directly and registers no observer, so later collection changes are not
        /// picked up and Dispose has nothing to remove.
        /// </summary>
        public DateRangeViewModel(DataViewChildrenCollection children, DateTime start, DateTime end, Boolean isVisible)
        {
            _children = children;
            ZoomSliceToExtents = new RelayCommand(ZoomToExtents, val => Visible);
            _StartDate = start;
            _EndDate = end;
            _Visible = isVisible;
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            if (_dateOffset.HasValue)
            {
                this._StartDate = this._StartDate.ToActualLocalTime(_dateOffset.Value);
                // The ticks are recomputed so they match the date after adjustment.
                _StartTicks = this._StartDate.ToUniversalTime().Ticks;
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
            // A default DateTime on either end is treated as unset, so the zoom command fills both
            // from the channel data before the offsets below are taken.
            if (_StartDate == new DateTime() || _EndDate == new DateTime())
            {
                ZoomSliceToExtents.Execute(null);
            }

            if (_children.Any())
            {
                // A DateTimeOffset built from a non-UTC DateTime takes the local zone's offset at
                // that moment, so start and end can differ across a daylight-saving change.
                DateTimeOffset startOffset = new DateTimeOffset(_StartDate);
                _dateOffset = startOffset.Offset;

                DateTimeOffset endOffset = new DateTimeOffset(_EndDate);
                _endDateOffset = endOffset.Offset;
            }
        }

        private void ZoomToExtents(object nullObj)
        {
            // Only visible channels with at least one time sample count; the range runs from the
            // earliest first sample to the latest last sample, compared in UTC.
            var channels = _children?.Where(a => a.Time.Count > 0 && a.Visible);
            if (channels != null && channels.Any())
            {
                var startTimeUtc = channels.Min(a => a.Time.First().ToUniversalTime());
                var endTimeUtc = channels.Max(a => a.Time.Last().ToUniversalTime());
                Zoom(startTimeUtc, endTimeUtc, channels);
            }
        }

        public void Zoom(DateTime startTimeUtc, DateTime endTimeUtc, IEnumerable<ViewStateBase> children)
        {
            List<Dataset> datasets = new List<Dataset>();
            datasets.AddRange(children.OfType<DatasetViewState>().Select(a => a.Dataset));
            datasets.AddRange(children.OfType<ViewStateMathChannel>().SelectMany(a => a.Datasets).Distinct());

            if (datasets.ListAny())
            {
                // The padding is one interval of the smallest reading rate among the datasets,
                // e.g. rates of 5 and 60 give 5 * 10,000,000 = 50,000,000 ticks.
                long ticks = (long)(datasets.Distinct().Min(a => a.Device.ReadingRate.Seconds) * TimeSpan.TicksPerSecond);
                // When rounding moves the start later, the start is pushed back one interval;
                // likewise the end is pushed forward when rounding moves it earlier.
                if (_children.RoundDate(startTimeUtc) > startTimeUtc)
                {
                    startTimeUtc = startTimeUtc.AddTicks(-ticks);
                }

                if (_children.RoundDate(endTimeUtc) < endTimeUtc)
                {
                    endTimeUtc = endTimeUtc.AddTicks(ticks);
                }
            }

            DateTime startTime = startTimeUtc.ToLocalTime();
            DateTime endTime = endTimeUtc.ToLocalTime();

            StartDate = startTime;
            EndDate = endTime;

            StartDate = startTime;
            EndDate = endTime;
        }

        public void UpdateTimes()
        {
            StartDate = _children.StartTime;
            EndDate = _children.EndTime;
            Visible = _children.TimeVisibility;
        }

        public ICommand ZoomSliceToExtents
        {
            get { return _ZoomSliceToExtents; }
            private set { _ZoomSliceToExtents = value; }
        }

        public Boolean Visible
        {
            get
            {
                return _Visible;
            }
            set
            {
                if (value == _Visible)
                    return;
                _Visible = value;
                _children.TimeVisibility = _Visible;

                OnPropertyChanged(nameof(Visible));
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
                if (value == _StartDate)
                    return;
                this._StartDate = value;
                this._StartTicks = this._StartDate.ToUniversalTime().Ticks;
                // Writing to the collection may fire the observer, which calls UpdateTimes and
                // assigns this same value back, where the check above stops it.
                this._children.StartTime = _StartDate;
                OnPropertyChanged(nameof(StartDate));
                OnPropertyChanged(nameof(StartTicks));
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
                if (value == _EndDate)
                    return;
                _EndDate = value;
                this._EndTicks = this._EndDate.ToUniversalTime().Ticks;
                this._children.EndTime = _EndDate;
                OnPropertyChanged(nameof(EndDate));
                OnPropertyChanged(nameof(EndTicks));
            }
        }

        public double EndTicks
        {
            get
            {
                return _EndTicks;
            }
            set
            {
                if (value == _EndTicks)
                    return;

                _EndTicks = value;
                // The ticks are read as UTC: in a UTC+2 zone, ticks for 10:00 give a local EndDate
                // of 12:00, whose setter recomputes _EndTicks to the same count.
                var convertedDate = new DateTime((long)_EndTicks).ToLocalTime();
                EndDate = convertedDate;
                OnPropertyChanged(nameof(EndTicks));
            }
        }

        public double StartTicks
        {
            get
            {
                return _StartTicks;
            }
            set
            {
                if (value == _StartTicks)
                    return;

                _StartTicks = value;
                var convertedDate = new DateTime((long)_StartTicks).ToLocalTime();
                StartDate = convertedDate;
                OnPropertyChanged(nameof(StartTicks));
            }
        }

        /// <summary>
        /// Removes the three observer handlers once; after the first call, or for instances built
        /// by the second constructor, _observer is null and nothing happens.
        /// </summary>
        public void Dispose()
        {
            if (_observer != null)
            {
                _observer.UnregisterHandler(a => a.StartTime);
                _observer.UnregisterHandler(a => a.EndTime);
                _observer.UnregisterHandler(a => a.TimeVisibility);
                _observer = null;
            }
        }
    }
}
