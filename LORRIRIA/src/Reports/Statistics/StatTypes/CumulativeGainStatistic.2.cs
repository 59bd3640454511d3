/*
 * Adds up every rise between consecutive clipped values and ignores falls, giving the total upward
 * movement formatted for the view state, or "- -" when there are no values.
 */
using System;
using System.Linq;
using LORRIRIA.Reports.Statistics;

namespace LORRIRIA.Reports.Statistics.StatTypes
{
    [Serializable]
    public class CumulativeGainStatistic : Statistic
    {
        protected override string NameResource
        {
            get
            {
                return "CumulativeGainStatistic_Name";
            }
        }

        protected override string DescriptionResource
        {
            get
            {
                return "CumulativeGainStatistic_Desc";
            }
        }

        public override object GetResult(ClippedDatasetVM set, bool appendUnit)
        {
            if (set.Values.Count == 0)
                return "- -";
            // Starting prev at the first value makes the first comparison zero, so a single value
            // gives 0.
            double prev = set.Values[0].Value;
            double runSum = 0;
            foreach (double val in set.Values.Select(a => a.Value))
            {
                // Only positive steps count. For 5, 3, 4, 1 the only rise is 3→4, so the result is
                // 1.
                if (val - prev > 0)
                    runSum += val - prev;
                prev = val;
            }
            return FormatDouble(set.ViewState, runSum, appendUnit);
        }
    }
}
