/*
 * Reports the standard deviation of a dataset's values, or "--" when it has none.
 */
using System;
using System.Linq;
using MTCommon.Extensions;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Reports;
using LORRIRIA.Properties;
using LORRIRIA.Reports.DSViewStates;

namespace LORRIRIA.Reports.Statistics.StatTypes
{
    [Serializable]
    public class StdDevStatistic : Statistic
    {
        protected override string NameResource => StatisticsRes.StdDevName;
        protected override string DescriptionResource => StatisticsRes.StdDevDescription;

        public override object GetResult(ClippedDatasetVM set, bool appendUnit)
        {
            if (set.Values.Count == 0)
            {
                return "--";
            }

            var stdDev = set.Values.Select(a => a.Value).StandardDeviation();

            // Formatted with FormatHighPrecisionDouble instead of the FormatDouble used by the
            // min, median, mode and delta statistics.
            return Statistic.FormatHighPrecisionDouble(set.ViewState, stdDev, appendUnit);
        }
    }
}
