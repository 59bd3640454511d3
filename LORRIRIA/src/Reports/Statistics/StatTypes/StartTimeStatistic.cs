/*
 * Reports the first timestamp of a dataset as a DateTime, limited to the visible date range when
 * there is one. It returns "--" when no timestamp qualifies.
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
    public class StartTimeStatistic : Statistic
    {
        protected override string NameResource => StatisticsRes.StartTimeName;
        protected override string DescriptionResource => StatisticsRes.StartTimeDescription;

        public override object GetResult(ClippedDatasetVM set, bool appendUnit)
        {
            // The check uses the view state's timestamps, not the values, because the result is a
            // time.
            if (set.ViewState.Time.Count > 0)
            {
                if (set.DateRange.Visible)
                {
                    // The bounds and the timestamps are all converted to UTC before the inclusive
                    // comparison, so they are compared on one basis. The match goes back to local
                    // time for display.
                    var startDateUtc = set.DateRange.StartDate.ToUniversalTime();
                    var endDateUtc = set.DateRange.EndDate.ToUniversalTime();

                    var timesFromStartUtc = set.ViewState.Time.Select(a => a.ToUniversalTime())
                                                              .Where(a => a >= startDateUtc && a <= endDateUtc);

                    var firstUtc = timesFromStartUtc.FirstOrDefault();
                    // default(DateTime) signals that no timestamp fell inside the range.
                    if (firstUtc == default(DateTime))
                    {
                        return "--";
                    }

                    return firstUtc.ToLocalTime();
                }
                else
                {
                    return set.ViewState.Time.First();
                }
            }

            return "--";
        }
    }
}
