/*
 * Keeps a start and end index into a view state's time-ordered values that match a date range, and
 * signals listeners when they are recomputed. BuildValues is the single recompute path. The
 * constructor runs it once, and it runs again whenever the range's StartDate, EndDate or Visible
 * changes or the view state raises ViewPointsChanged. Each index is pushed into the wrapped value
 * list as it is set, and ValuesUpdateEvent fires after both indexes are in place. Dispose detaches
 * both subscriptions and drops the references.
 */
using System;
using VelleNix;
using System.Linq;
using MTCommon;
using System.Windows;
using System.Collections.Generic;
using LORRIRIA.Reports.Grid;
using LORRIRIA.Reports.DSViewStates;
using LORRIRIA.Helper_Classes;

namespace LORRIRIA.Reports.Statistics
{
    public class ClippedDatasetVM : NotifyPropertyChangedBase, IDisposable
    {
        #region Constructor

        public ClippedDatasetVM(ViewStateBase view, DateRangeViewModel rangeModel)
        {
            DateRange = rangeModel;
            ViewState = view;
            // Values must exist before BuildValues runs, since the StartIndex and EndIndex setters
            // write into it.
            Values = new FakeList<DBox>(view.Values);

            _DateRangeObserver = new PropertyObserver<DateRangeViewModel>(rangeModel)
                .RegisterHandler(n => n.StartDate, nullObj => BuildValues())
                .RegisterHandler(n => n.EndDate, nullObj => BuildValues())
                .RegisterHandler(n => n.Visible, nullObj => BuildValues());

            ViewState.ViewPointsChanged += ViewState_ViewPointsChanged;
            BuildValues();
        }

        #endregion //Constructor

        #region Properties

        public ViewStateBase ViewState { get; private set; }
        public DateRangeViewModel DateRange { get; private set; }

        #endregion //Properties

        #region Events


        /// <summary>   
        /// Occurs when [ValuesUpdateEvent].   
        /// </summary>   
        public event EventHandler ValuesUpdateEvent;

        #endregion // Events

        #region Properties

        private PropertyObserver<DateRangeViewModel> _DateRangeObserver;
        private FakeList<DBox> _Values;
        public FakeList<DBox> Values
        {
            get { return _Values; }
            set
            {
                if (_Values == value)
                    return;
                _Values = value;
                OnPropertyChanged("Values");
            }
        }

        private int _EndIndex;
        public int EndIndex
        {
            get { return _EndIndex; }
            set
            {
                // The bound is written to Values on every set, even when the index is unchanged,
                // so the list stays in step with the cached value.
                Values.End = value;
                if (value == _EndIndex)
                    return;
                _EndIndex = value;
                OnPropertyChanged("EndIndex");
            }
        }

        private int _StartIndex;
        public int StartIndex
        {
            get { return _StartIndex; }
            set
            {
                Values.Start = value;
                if (value == _StartIndex)
                    return;
                _StartIndex = value;
                OnPropertyChanged("StartIndex");
            }
        }

        #endregion Properties

        #region Event Handlers

        void ViewState_ViewPointsChanged(object sender, ViewPointsChangedEventArgs e)
        {
            BuildValues();
        }

        #endregion // Event Handlers

        #region Methods

        private void OnValuesUpdated()
        {
            EventHandler handler = ValuesUpdateEvent;
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }

        /// <summary>
        /// Returns the first index whose time is at or after gtDate, comparing in UTC. There is no
        /// bounds check, so gtDate must not be later than the last time; BuildValues checks this
        /// before calling.
        /// </summary>
        public int SearchForTimeIndexGreaterThan(DateTime gtDate, IList<DateTime> times)
        {
            int i = 0;
            DateTime gtDateUTC = gtDate.ToUniversalTime();

            while (gtDateUTC > times[i].ToUniversalTime())
            {
                i++;
            }
            return i;
        }

        /// <summary>
        /// Walks back from the end to the last index whose time is at or before ltDate, so ltDate
        /// must be no earlier than the first time.
        /// </summary>
        public int SearchForTimeIndexLessThan(DateTime ltDate, IList<DateTime> times)
        {
            int i = times.Count - 1;
            DateTime ltDateUTC = ltDate.ToUniversalTime();

            while (ltDateUTC < times[i].ToUniversalTime())
            {
                i--;
            }
            return i;
        }

        public void BuildValues()
        {
            if (DateRange.Visible)
            {
                DateTime startDate = DateRange.StartDate.ToUniversalTime();
                DateTime endDate = DateRange.EndDate.ToUniversalTime();
                // Empty data or a range wholly outside the time span gives an empty 0..0 window,
                // and these checks also keep both searches inside the list.
                if (ViewState.Values.Count == 0 ||
                    startDate > ViewState.Time.Last().ToUniversalTime() ||
                    endDate <= ViewState.Time.First().ToUniversalTime())
                {
                    StartIndex = 0;
                    EndIndex = 0;
                }
                else
                {
                    StartIndex = SearchForTimeIndexGreaterThan(startDate, ViewState.Time);
                    // End is exclusive. With times 10:00, 11:00, 12:00, 13:00 and a range of 10:30
                    // to 12:00, start is 1 and end is 2 + 1 = 3. A range of 10:30 to 10:45 gives
                    // start 1 and end 0 + 1 = 1, and Max keeps end from falling below start.
                    EndIndex = Math.Max(StartIndex, SearchForTimeIndexLessThan(endDate, ViewState.Time) + 1);
                }

                OnValuesUpdated();
                return;
            }

            // A hidden range selects every value, from 0 to Count.
            StartIndex = 0;
            EndIndex = ViewState.Values.Count;
            OnValuesUpdated();
        }

        public void Dispose()
        {
            // Detach handler
            ViewStateBase temp = ViewState;
            if (temp != null)
                temp.ViewPointsChanged -= ViewState_ViewPointsChanged;
            ViewState = null;
            if (_DateRangeObserver != null)
            {
                _DateRangeObserver.UnregisterHandler(n => n.StartDate)
                    .UnregisterHandler(n => n.EndDate)
                    .UnregisterHandler(n => n.Visible);
            }
            _DateRangeObserver = null;

            // Setting Values to null still raises PropertyChanged for Values.
            Values = null;
            DateRange = null;
        }

        #endregion //Methods
    }
}
