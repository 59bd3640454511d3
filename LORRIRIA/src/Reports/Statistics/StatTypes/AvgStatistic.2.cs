/*
 * Reports the mean of the clipped dataset's values, formatted for the dataset's view state, or a
 * "- -" placeholder when there are no values.
 */
using System;
using System.Linq;
using LORRIRIA.Reports.Statistics;

namespace LORRIRIA.Reports.Statistics.StatTypes
{
    [Serializable]
    public class AvgStatistic : Statistic
    {
        protected override string NameResource
        {
            get
            {
                return "AvgStatistic_Name";
            }
        }

        protected override string DescriptionResource
        {
            get
            {
                return "AvgStatistic_Desc";
            }
        }

        public override object GetResult(ClippedDatasetVM set, bool appendUnit)
        {
            // Enumerable.Average throws on an empty sequence, so this placeholder string is
            // returned before the average is taken.
            if (set.Values.Count == 0)
                return "- -";
            return FormatDouble(set.ViewState, set.Values.Average(a => a.Value), appendUnit);
        }
    }
}
