/*
 * Reports the spread of a dataset, its largest value minus its smallest, formatted through
 * FormatDouble, or "--" when empty.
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
    public class RowDeltaStatistic : Statistic
    {
        protected override string NameResource => StatisticsRes.RowDeltaName;
        protected override string DescriptionResource => StatisticsRes.RowDeltaDescription;

        public override object GetResult(ClippedDatasetVM set, bool appendUnit)
        {
            if (set.Values.Count == 0)
            {
                return "--";
            }

            // The values {2,9,4} give 9 - 2 = 7, and a single value gives 0.
            return Statistic.FormatDouble(set.ViewState, set.Values.Max(a => a.Value) - set.Values.Min(a => a.Value), appendUnit);
        }
    }
}
