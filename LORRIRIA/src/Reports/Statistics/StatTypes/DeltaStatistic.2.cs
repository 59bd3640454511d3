/*
 * Reports the last clipped value minus the first, formatted for the view state, or "- -" when
 * there are no values.
 */
using LORRIRIA.Reports.Statistics;
using System;
using System.Linq;

namespace LORRIRIA.Reports.Statistics.StatTypes
{
    [Serializable]
    public class DeltaStatistic : Statistic
    {
        protected override string NameResource
        {
            get
            {
                return "DeltaStatistic_Name";
            }
        }

        protected override string DescriptionResource
        {
            get
            {
                return "DeltaStatistic_Desc";
            }
        }

        public override object GetResult(ClippedDatasetVM set, bool appendUnit)
        {
            if (set.Values.Count == 0)
                return "- -";
            // Only the endpoints matter, and one value gives 0. For 2, 7, 5 the result is 5 − 2 =
            // 3.
            return FormatDouble(set.ViewState, set.Values.Last().Value - set.Values.First().Value, appendUnit);
        }
    }
}
