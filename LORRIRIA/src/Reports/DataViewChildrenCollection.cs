using VelleNix;
using VelleNix.Units;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Reports.DSViewStates;
using LORRIRIA.Reports.Grid;
using LORRIRIA.Reports.Grid.Models;
using LORRIRIA.Properties;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace LORRIRIA.Reports
{
    /// <summary>
    /// Holds the views of one report. The date format and rounding digits are not serialized;
    /// UpdateDateTimeFormat rebuilds them once datasets are present.
    /// </summary>
    [Serializable]
    public class DataViewChildrenCollection : AddManyObservableCollection<ViewStateBase>, IHaveDatabaseKey
    {
        #region Read-Only fields
        private ReportUnitViewModel _UnitView;
        private DateRangeViewModel _dateRangeViewModel;

        /// <summary>
        /// This view model is responsible for making all of the unit conversions for axis, etc.
        /// </summary>
        public ReportUnitViewModel UnitView
        {
            get
            {
                if (_UnitView == null)
                {
                    // Created on first access and bound to this collection.
                    _UnitView = new ReportUnitViewModel(this);
                }
                return _UnitView;
            }
        }

        public DateRangeViewModel DateRangeVM
        {
            get
            {
                if (_dateRangeViewModel == null)
                {
                    _dateRangeViewModel = new DateRangeViewModel(this);
                }
                return _dateRangeViewModel;
            }
        }
        #endregion

        #region Fields
        [NonSerialized]
        private string _dateFormat;
        /// <summary>
        /// Zero until UpdateDateTimeFormat runs, so RoundDate rounds to whole seconds.
        /// </summary>
        [NonSerialized]
        private int _millisecondRoundDigits;
        private long _key;
        private ViewStateHeaderMode _headerMode;
        #endregion

        #region Properties
        /// <summary>
        /// Controls the style that channel headers will have
        /// </summary>
        public ViewStateHeaderMode HeaderMode
        {
            get { return _headerMode; }
            set
            {
                if (_headerMode == value)
                    return;
                _headerMode = value;
                // This pushes the mode only to views present at the time it is set.
                foreach (var v in this)
                {
                    v.HeaderMode = _headerMode;
                }
                OnPropertyChanged(nameof(HeaderMode));
            }
        }
        
        /// <summary>
        /// Returns the currently selected items, if any
        /// </summary>
        public ViewStateBase[] SelectedItems
        {
            get
            {
                return this.Where(x => x.IsSelected).ToArray();
            }
        }

        /// <summary>
        /// Returns the item that is currently selected - null if not
        /// </summary>
        public ViewStateBase SelectedItem
        {
            get
            {
                return this.FirstOrDefault(x => x.IsSelected);
            }
        }

        /// <summary>
        /// Gets / sets the database's key for the object
        /// </summary>
        public long DatabaseKey
        {
            get { return _key; }
            set { _key = value; }
        }

        /// <summary>
        /// Gets / Sets the end time of the report
        /// </summary>
        public DateTime EndTime
        {
            get { return _EndTime; }
            set
            {
                if (value == _EndTime)
                    return;

                // Requested time is before the start time - clamp back to the start time
                if (value < StartTime)
                    value = StartTime;

                // Clamping happens before rounding. Setting EndTime before StartTime can clamp it
                // to an old start.
                _EndTime = RoundDate(value);
                OnPropertyChanged("EndTime");
            }
        }
        private DateTime _EndTime;

        /// <summary>
        /// Gets / Sets the starting time of the report
        /// </summary>
        public DateTime StartTime
        {
            get { return _StartTime; }
            set
            {
                if (value == _StartTime)
                    return;

                // Requested time is after the end time - clamp back to that end time
                if (value > EndTime)
                    value = EndTime;

                _StartTime = RoundDate(value);
                OnPropertyChanged("StartTime");
            }
        }
        private DateTime _StartTime;

        /// <summary>
        /// Gets / Sets user's preference in Report Properties to display datetime
        /// </summary>
        /// <remarks>If true, this Dataview needs to update which timestamps it should be displaying</remarks>
        public bool TimeVisibility
        {
            get { return _TimeVisibility; }
            set
            {
                if (value == _TimeVisibility)
                    return;

                _TimeVisibility = value;

                // If the GUI is showing datetime stamps, we should probably start our max-time to be the earliest item's first timestamp
                if (_TimeVisibility)
                {
                    // Find min/max time
                    IEnumerable<ViewStateBase> views = Items.Where(init => init.Time.Count > 0 && init.Visible);
                    // Only visible views that have timestamps count.
                    if (views.Count() > 0)
                    {
                        // First and Last are taken as earliest and latest, so each Time series is
                        // expected in ascending order. Comparison is done in UTC.
                        DateTime minTime = views.Min(x => x.Time.First().ToUniversalTime());
                        DateTime maxTime = views.Max(x => x.Time.Last().ToUniversalTime());

                        // only set ends if TimeVisibility prop. changed
                        DateTime curMinTime = StartTime.ToUniversalTime();
                        DateTime curMaxTime = EndTime.ToUniversalTime();
                        // The range narrows to the overlap of the report range and the data. For
                        // example, report 08:00–18:00 with data 09:00–17:00 gives 09:00–17:00,
                        // which then triggers the zoom.
                        if (curMinTime >= minTime)
                            minTime = curMinTime;

                        if (curMaxTime <= maxTime)
                            maxTime = curMaxTime;

                        //if report range is greater than a Channel's datetime range - Zoom view to what's visible
                        if (curMinTime < minTime || curMaxTime > maxTime)
                        {
                            DateRangeVM.Zoom(minTime, maxTime, views);
                        }
                    }
                }
                OnPropertyChanged(nameof(TimeVisibility));
            }
        }
        private bool _TimeVisibility;

        /// <summary>
        /// Gets the datetime format to display in DateView
        /// </summary>
        public string DateFormat
        {
            get { return _dateFormat; }
            private set
            {
                // Throws on null, but the only caller passes a formatted string. The first call
                // always sets it because _dateFormat starts null.
                if (value.Equals(_dateFormat))
                    return;
                _dateFormat = value;
                OnPropertyChanged(nameof(DateFormat));
            }
        }

        public IEnumerable<Dataset> Datasets
        {
            get
            {
                // Several views on one dataset yield it once. Math channel views contribute
                // nothing here.
                return this.OfType<DatasetViewState>().Select(init => init.Dataset).Distinct();
            }
        }
        #endregion

        protected override void OnAddingItem(ViewStateBase item)
        {
            if (item is null)
            {
                return;
            }

            if (!CanAddItem(item))
            {
                throw new ArgumentException(ExceptionsRes.DatasetChannelCombinationExistsInReport);
            }

            //Not the best place to put this updates.... 
            OnPropertyChanged(nameof(SelectedItems));
            OnPropertyChanged(nameof(StartTime));
            OnPropertyChanged(nameof(EndTime));
        }

        public bool CanAddItem(ViewStateBase item)
        {
            return true;
        }

        private void SelectedItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (ViewStateBase view in e.NewItems)
                {
                    // IsSelected is written only when it differs, avoiding redundant change
                    // notifications.
                    if (!view.IsSelected)
                        view.IsSelected = true;
                }
            }

            if (e.OldItems != null)
            {
                foreach (ViewStateBase view in e.OldItems)
                {
                    if (view.IsSelected)
                        view.IsSelected = false;
                }
            }
            OnPropertyChanged(nameof(SelectedItems));
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            UpdateDateTimeFormat();
            base.OnCollectionChanged(e);
            OnDatasetCollectionChanged();
        }

        /// <summary>
        /// Bulk additions take this path and need the same follow-up as single changes.
        /// </summary>
        protected override void OnCollectionChangedAM(NotifyCollectionChangedEventArgs e)
        {
            base.OnCollectionChangedAM(e);
            OnDatasetCollectionChanged();
        }
        private void OnDatasetCollectionChanged()
        {
            UpdateDateTimeFormat();
            // Both ends at default means no range has been set yet, so the first content zooms to
            // its full extent.
            if (StartTime == default(DateTime) && EndTime == default(DateTime))
            {
                DateRangeVM.ZoomSliceToExtents.Execute(null);
            }
            OnPropertyChanged(nameof(Datasets));
        }

        public void UpdateDateTimeFormat()
        {
            // With no datasets the previous format and rounding digits are kept.
            if (Datasets.Count() > 0)
            {
                // The fastest reading rate decides the shown precision and the rounding digits.
                var seconds = Datasets.Min(init => init.Device.ReadingRate.Seconds);
                string formatStr = MTReport.GetTimeBaseString(seconds);
                _millisecondRoundDigits = MTReport.GetNumberofSigDigits(seconds);
                DateFormat = $"{Helpers.GetShortDateFormat()} {formatStr}";
            }
        }

        /// <summary>
        /// Rounds the fractional second to _millisecondRoundDigits decimals in UTC. With 1 digit,
        /// .4567 becomes .5. A value of .96 rounds to 1.0 and moves to the next second. Math.Round
        /// rounds half to even, so .25 becomes .2.
        /// </summary>
        internal DateTime RoundDate(DateTime time)
        {
            bool isUTCTime = time.Kind == DateTimeKind.Utc;
            // Unspecified kinds are treated as local and come back as local.
            DateTime t = isUTCTime ? time : time.ToUniversalTime();
            double rem = t.Ticks % TimeSpan.TicksPerSecond / (double)TimeSpan.TicksPerSecond;
            rem = Math.Round(rem, _millisecondRoundDigits);
            // The fraction is dropped first, then the rounded fraction is added back.
            t = t.AddTicks(-(t.Ticks % TimeSpan.TicksPerSecond));
            t = t.AddTicks((long)(rem * TimeSpan.TicksPerSecond));
            t = isUTCTime ? t : t.ToLocalTime();//Only convert to local time if we were given local time to begin with
            return t;
        }
    }
}
