/*
 * Adds up every fall between consecutive clipped values and ignores rises, giving the total
 * downward movement as a negative or zero number, or "- -" when there are no values.
 */
using LORRIRIA.Reports.Statistics;
using System;
using System.Linq;

namespace LORRIRIA.Reports.Statistics.StatTypes
{
    [Serializable]
    public class CumulativeLossStatistic : Statistic
    {
        protected override string NameResource
        {
            get
            {
                return "CumulativeLossStatistic_Name";
            }
        }

        protected override string DescriptionResource
        {
            get
            {
                return "CumulativeLossStatistic_Desc";
            }
        }

        public override object GetResult(ClippedDatasetVM set, bool appendUnit)
        {
            if (set.Values.Count == 0)
                return "- -";
            // Seeding prev with the first value makes the first step zero, so a single value
            // yields 0.0.
            double prev = set.Values[0].Value;
            double runSum = 0.0;
            foreach (double val in set.Values.Select(a => a.Value))
            {
                // Falls are added as they are, so the total stays negative. For 5, 3, 4, 1 the
                // falls are −2 and −3, giving −5.
                if (val - prev < 0)
                    runSum += val - prev;
                prev = val;
            }
            return FormatDouble(set.ViewState, runSum, appendUnit);
        }
    }
}
