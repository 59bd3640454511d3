/*
 * Reports the smallest value in a dataset, formatted through Statistic.FormatDouble with the
 * dataset's view state.
 */
using System;
using System.Linq;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Reports;
using LORRIRIA.Properties;
using LORRIRIA.Reports.DSViewStates;

namespace LORRIRIA.Reports.Statistics.StatTypes
{
    [Serializable]
    public class MinStatistic : Statistic
    {
        protected override string NameResource => StatisticsRes.MinName;
        protected override string DescriptionResource => StatisticsRes.MinDescription;

        public override object GetResult(ClippedDatasetVM set, bool appendUnit)
        {
            // Enumerable.Min throws on an empty sequence, so an empty set returns the "--"
            // placeholder before that call.
            if (set.Values.Count == 0)
            {
                return "--";
            }

            return Statistic.FormatDouble(set.ViewState, set.Values.Min(a => a.Value), appendUnit);
        }
    }
}
