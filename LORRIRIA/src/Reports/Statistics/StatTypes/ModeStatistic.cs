/*
 * Reports the most frequent value of a dataset, formatted like the other statistics, or "--" when
 * there are no values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Reports;
using LORRIRIA.Properties;
using LORRIRIA.Reports.DSViewStates;

namespace LORRIRIA.Reports.Statistics.StatTypes
{
    [Serializable]
    public class ModeStatistic : Statistic
    {
        protected override string NameResource => StatisticsRes.ModeName;
        protected override string DescriptionResource => StatisticsRes.ModeDescription;

        public override object GetResult(ClippedDatasetVM set, bool appendUnit)
        {
            if (set.Values.Count == 0)
            {
                return "--";
            }

            return Statistic.FormatDouble(set.ViewState, ModeStatistic.Mode(set.Values.Select(a => a.Value)), appendUnit);
        }

        public static T Mode<T>(IEnumerable<T> values)
        {
            // GroupBy keeps the order in which values first appear, and OrderByDescending is
            // stable, so a tie goes to the value seen first: {3,1,3,1} gives 3. An empty sequence
            // gives default(T).
            return values.GroupBy(a => a)
                .OrderByDescending(a => a.Count())
                .Select(a => a.Key).FirstOrDefault();
        }
    }
}
