/*
 * Reports the last sample's timestamp, or, when a date range is visible, the last sample that
 * falls inside that range.
 */
using System;
using System.Linq;


namespace LORRIRIA.Reports.Statistics.StatTypes
{
    [Serializable]
    public class EndTimeStatistic : Statistic
    {
        protected override string NameResource => gb.A(1023798106);
        protected override string DescriptionResource => gb.A(1023798132);

        public override object GetResult(ClippedDatasetVM set, bool appendUnit)
        {
            DateTime d;
            if (set.ViewState.Time.Count > 0)
            {
                if (set.DateRange.Visible)
                {
                    // The range test is done in UTC and a match is returned as local time. With no
                    // match, LastOrDefault yields default(DateTime), which is returned as a
                    // resource string.
                    var startDateUtc = set.DateRange.StartDate.ToUniversalTime();
                    var endDateUtc = set.DateRange.EndDate.ToUniversalTime();
                    d = set.ViewState.Time.Select(a => a.ToUniversalTime())
                        .LastOrDefault(a => a >= startDateUtc && a <= endDateUtc);
                    var ret = d.ToLocalTime();
                    return d == default(DateTime) ? gb.A(1023688830) : (object) ret;
                }

                // Without a visible range, this returns the last timestamp of the whole view
                // state, not of the clip, and unconverted.
                return set.ViewState.Time.Last();
            }

            return gb.A(1023688830);
        }
    }
}
