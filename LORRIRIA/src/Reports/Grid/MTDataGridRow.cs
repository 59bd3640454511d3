/*
 * Grid row with a row number, a list of DBox values and an alarm aggregator, each settable only
 * within the class. PropChanged raises a change notification for ColorBrush and then re-aggregates
 * the row's alarms.
 */
using System.Collections.Generic;
using LORRIRIA.Reports.Alarms;
namespace LORRIRIA.Reports.Grid
{
    public class MTDataGridRow : MTGridRow
    {
        #region RowNumber
        public int RowNumber
        {
            get;
            private set;
        }
        #endregion
        #region Values

        public IList<DBox> Values
        {
            get;
            private set;
        }
        #endregion
        #region OnPropChnaged

        public void PropChanged()
        {
            OnPropertyChanged("ColorBrush");
            // The aggregator is set only inside this class; PropChanged dereferences it without a
            // null check.
            AlarmAggregator.ReAggregate();
        }
        #endregion

        #region AlarmAggregator

        public ReportAlarmAggregator AlarmAggregator
        {
            get;
            private set;
        }
        #endregion

    }
}
