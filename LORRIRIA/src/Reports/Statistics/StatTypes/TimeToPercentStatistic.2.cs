/*
 * Measures how long after the dataset's start date the data first reaches a given percentage of
 * its value span. The threshold is a percent, 66 by default, placed between the smallest and
 * largest values. GetResult scans the view-state samples in order and returns the elapsed time to
 * the first sample at or above that level.
 */
using VelleNix.Units;
using System;
using System.Linq;

namespace LORRIRIA.Reports.Statistics.StatTypes
{
    [Serializable]
    public class TimeToPercentStatistic : SingleDoubleStatistic
    {
        public TimeToPercentStatistic()
        {
            // Threshold here is a percent of the value span, not a value in data units.
            Threshold = 66;
            CalcChanged = false;
            OnPropertyChanged(@"PercentThreshold");
        }        

        #region Resource Strings
        protected override string NameResource
        {
            get
            {
                return @"Reports_Statistics_TimeToPercentStatistic_Name";
            }
        }

        protected override string DescriptionResource
        {
            get
            {
                return @"Reports_Statistics_TimeToPercentStatistic_Description";
            }
        }

        protected override string FormattedNameResource
        {
            get
            {
                return @"Reports_Statistics_TimeToPercentStatistic_FormattedName";
            }
        }
        #endregion

        public override object GetResult(ClippedDatasetVM set, bool appendUnit)
        {
            if (set.Values.Count == 0)
            {
                return @"No Data";
            }

            double min = set.Values.Max(a => a.Value);
            double max = set.Values.Min(a => a.Value);
            // The level lies Threshold percent of the way from the smallest value up to the
            // largest. For example, values from 10 to 30 with Threshold 66 give 20 * 0.66 + 10 =
            // 23.2.
            var thresh = ((min - max) * (Threshold / 100.0)) + max;

            // Only view-state samples after StartIndex and before EndIndex are examined. Both
            // times are converted to UTC, so the difference is not affected by time-zone offsets.
            for (int i = set.StartIndex + 1; i < set.EndIndex; i++)
            {                
                if (set.ViewState.Values[i].Value >= thresh)
                {
                    return set.ViewState.Time[i].ToUniversalTime() - set.DateRange.StartDate.ToUniversalTime();
                }
            }
            // If no examined sample reaches the level, the result is a zero duration, not "No
            // Data".
            return TimeSpan.Zero;
        }

        public override object Clone()
        {
            var stat = new TimeToPercentStatistic();
            stat.Threshold = this.Threshold;
            // Raises the calculation-changed notification on the clone after copying the percent.
            stat.OnCalculationChanged();
            return stat;
        }
    }
}
