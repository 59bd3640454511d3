/*
 * Reports the elapsed time from the first to the last clipped sample. ChangeOverTimeStatistic's
 * Absolute mode also uses it.
 */
using System;


namespace LORRIRIA.Reports.Statistics.StatTypes
{
    [Serializable]
    public class DurationStatistic : Statistic
    {
        protected override string NameResource => gb.A(1023798017);
        protected override string DescriptionResource => gb.A(1023798034);

        public static TimeSpan GetDuration(ClippedDatasetVM set)
        {
            // An empty clip gives a zero TimeSpan.
            if (set.Values.Count == 0)
                return new TimeSpan();

            // This variable named start actually holds the last timestamp. Both ends are compared
            // in UTC.
            var start = set.ViewState.Time[set.EndIndex - 1];
            var time = set.ViewState.Time[set.StartIndex];

            return start.ToUniversalTime() - time.ToUniversalTime();
        }

        public override object GetResult(ClippedDatasetVM set, bool appendUnit)
        {
            return GetDuration(set);
        }
    }
}
