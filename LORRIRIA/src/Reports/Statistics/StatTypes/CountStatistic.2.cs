/*
 * Reports how many values fall in the clipped dataset.
 */
using LORRIRIA.Reports.Statistics;
using System;

namespace LORRIRIA.Reports.Statistics.StatTypes
{
    [Serializable]
    public class CountStatistic : Statistic
    {
        protected override string NameResource
        {
            get
            {
                return "CountStatistic_Name";
            }
        }

        protected override string DescriptionResource
        {
            get
            {
                return "CountStatistic_Desc";
            }
        }

        public override object GetResult(ClippedDatasetVM set, bool appendUnit)
        {
            // Returns the raw integer without going through a formatter, so appendUnit is ignored
            // and an empty set gives 0 instead of a placeholder.
            return set.Values.Count;
        }
    }
}
