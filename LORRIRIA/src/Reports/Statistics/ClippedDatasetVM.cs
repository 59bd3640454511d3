/*
 * Keeps a start and end index into a view state's value list, so that only the points inside a
 * date range are exposed through Values. The constructor wraps the view state's values in a
 * FakeList and asks a PropertyObserver to call BuildValues when the range's StartDate, EndDate or
 * Visible changes. BuildValues also runs when the view state raises ViewPointsChanged. Each build
 * sets StartIndex and EndIndex, which push the bounds into the FakeList, and then raises
 * ValuesUpdateEvent. Dispose unhooks both event sources before clearing the references.
 */
using VelleNix.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using MTCommon;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Reports.DSViewStates;
using LORRIRIA.Reports.Grid;

namespace LORRIRIA.Reports.Statistics
{
    public class ClippedDatasetVM : NotifyPropertyChangedBase, IDisposable
    {
        #region Properties

        public ViewStateBase ViewState { get; private set; }
        public DateRangeViewModel DateRange { get; private set; }

        #endregion // Properties //

        LORRIRIA.Helper_Classes.PropertyObserver<DateRangeViewModel> _DateRangeObserver = null;

        #region Constructors

        public ClippedDatasetVM(ViewStateBase view, DateRangeViewModel rangeModel)
        {
            DateRange = rangeModel;
            ViewState = view;
            // We want our collection to always be in sync with ViewSate collection.
            // so create a FakeList to manage that.
            Values = new FakeList<DBox>(view.Values, 0, view.Values.Count);
            // Now create our property observer of DateRange properties.
            _DateRangeObserver = new LORRIRIA.Helper_Classes.PropertyObserver<DateRangeViewModel>(rangeModel);
            // Each of these three properties rebuilds the indices, so changing any of them moves
            // the window.
            _DateRangeObserver.RegisterHandler(n => n.StartDate, nullObj => this.BuildValues());
            _DateRangeObserver.RegisterHandler(n => n.EndDate, nullObj => this.BuildValues());
            _DateRangeObserver.RegisterHandler(n => n.Visible, nullObj => this.BuildValues());
            // When a view point changes it may be marked that is it visible or not.
            ViewState.ViewPointsChanged += this.ViewState_ViewPointsChanged;
            // Cause the first build.
            BuildValues();
        }

        #endregion // Constructors //

        #region ValuesUpdatedEvent

        public event EventHandler ValuesUpdateEvent;

        #endregion // ValuesUpdatedEvent // 

        /// <summary>
        /// Rebuilds whenever the view's points change, since the index search depends on
        /// ViewState.Time.
        /// </summary>
        private void ViewState_ViewPointsChanged(object sender, ViewPointsChangedEventArgs e)
        {
            this.BuildValues();
        }

        FakeList<DBox> _Values = null;
        public FakeList<DBox> Values
        {
            get { return _Values; }
            set
            {
                if (value == _Values) return;
                _Values = value;
                OnPropertyChanged("Values");
            }
        }

        private void OnValuesUpdated()
        {
            if (ValuesUpdateEvent != null) ValuesUpdateEvent(this, new EventArgs());
        }

        /// <summary>
        /// EndIndex is one past the last included value, so EndIndex minus StartIndex is the count.
        /// </summary>
        int _EndIndex = 0;
        public int EndIndex
        {
            get { return _EndIndex; }
            set
            {
                // The FakeList bound is assigned before the equality check, so it is refreshed
                // even when the index is unchanged.
                Values.End = value;
                if (value == _EndIndex) return;
                _EndIndex = value;
                OnPropertyChanged("EndIndex");
            }
        }

        int _StartIndex = 0;
        public int StartIndex
        {
            get { return _StartIndex; }
            set
            {
                Values.Start = value;
                if (value == _StartIndex) return;
                _StartIndex = value;
                OnPropertyChanged("StartIndex");
            }
        }

        /// <summary>
        /// Scans from the front and returns the first index whose time is not earlier than gtDate,
        /// comparing both in UTC. BuildValues calls this only after checking that gtDate is not
        /// past the last time.
        /// </summary>
        public int SearchForTimeIndexGreaterThan(DateTime gtDate, IList<DateTime> times)
        {
            int i = 0; var utc = gtDate.ToUniversalTime();
            while (utc > times[i].ToUniversalTime()) ++i;
            return i;
        }

        /// <summary>
        /// Scans from the back and returns the last index whose time is not later than ltDate,
        /// comparing in UTC.
        /// </summary>
        public int SearchForTimeIndexLessThan(DateTime ltDate, IList<DateTime> times)
        {
            int i = times.Count - 1; var utc = ltDate.ToUniversalTime();
            while (utc < times[i].ToUniversalTime()) --i;
            return i;
        }

        public void BuildValues()
        {
            // When the range is not Visible, no clipping is applied and the whole list is exposed.
            if (DateRange.Visible)
            {
                var startDate = DateRange.StartDate.ToUniversalTime();
                var endDate = DateRange.EndDate.ToUniversalTime();
                // An empty list, or a range lying wholly before or after the data, gives an empty
                // window (0, 0). These checks also keep both searches from running past the ends
                // of the list.
                if (ViewState.Values.Count == 0 ||
                        startDate > ViewState.Time.Last().ToUniversalTime() ||
                        endDate <= ViewState.Time.First().ToUniversalTime())
                {
                    StartIndex = EndIndex = 0;
                }
                else
                {
                    StartIndex = SearchForTimeIndexGreaterThan(startDate, ViewState.Time);
                    // With times 10, 20, 30 and range 15 to 25, StartIndex is 1 and the backward
                    // search gives 1, so EndIndex is 2, one value. With range 21 to 25, StartIndex
                    // is 2 and the backward search gives 1+1=2, so the window is empty. Math.Max
                    // keeps EndIndex from falling below StartIndex.
                    EndIndex = Math.Max(StartIndex, SearchForTimeIndexLessThan(endDate, ViewState.Time) + 1);
                }
                OnValuesUpdated();
            }
            else
            {
                StartIndex = 0;
                EndIndex = ViewState.Values.Count;
                OnValuesUpdated();
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Unhooks both event sources first, so that later changes cannot call BuildValues on the
        /// cleared fields.
        /// </summary>
        public void Dispose()
        {
            if (this.ViewState != null) this.ViewState.ViewPointsChanged -= this.ViewState_ViewPointsChanged;
            this.ViewState = null;
            if (this._DateRangeObserver != null)
            {
                this._DateRangeObserver.UnregisterHandler(n => n.StartDate);
                this._DateRangeObserver.UnregisterHandler(n => n.EndDate);
                this._DateRangeObserver.UnregisterHandler(n => n.Visible);
            }
            _DateRangeObserver = null;
            this.Values = null;
            this.DateRange = null;
        }
        #endregion
    }
}
