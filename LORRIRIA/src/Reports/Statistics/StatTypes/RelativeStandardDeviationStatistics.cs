/*
 * Reports the relative standard deviation, which is the standard deviation as a percentage of the
 * mean, or "--" for an empty set.
 */
using System;
using System.Linq;
using LORRIRIA.Helper_Classes;
using MTCommon.Extensions;
using LORRIRIA.Reports;
using LORRIRIA.Properties;
using LORRIRIA.Reports.DSViewStates;

namespace LORRIRIA.Reports.Statistics.StatTypes
{
    [Serializable]
    public class RelativeStandardDeviationStatistics : Statistic
    {
        protected override string NameResource => StatisticsRes.RelativeStandardDeviationName;
        protected override string DescriptionResource => StatisticsRes.RelativeStandardDeviationDescription;

        public override object GetResult(ClippedDatasetVM set, bool appendUnit)
        {
            if (set.Values.Count == 0)
            {
                return "--";
            }

            var values = set.Values;

            var stdDev = values.Select(a => a.Value).StandardDeviation();

            double average = set.Values.Average(a => a.Value);

            // The result is built as a string rather than through FormatDouble. A stdDev of 2 and
            // an average of 50 give 100*2/50 = 4, shown as "4%" when appendUnit is true.
            return (Math.Round((100 * stdDev) / average, 2)).ToString() + (appendUnit ? "%" : string.Empty);
        }
    }
}
