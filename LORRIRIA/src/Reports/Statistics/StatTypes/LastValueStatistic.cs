/*
 * Reports the final clipped value, formatted for the view state.
 */
using System;
using System.Linq;


namespace LORRIRIA.Reports.Statistics.StatTypes
{
    [Serializable]
    public class LastValueStatistic : Statistic
    {
        protected override string NameResource => gb.A(1023797819);
        protected override string DescriptionResource => gb.A(1023797975);

        public override object GetResult(ClippedDatasetVM set, bool appendUnit)
        {
            var last = set.Values.LastOrDefault();
            // An empty clip makes LastOrDefault return null, which returns a different resource
            // string from the empty case of the sibling statistics.
            if (last == null)
                return gb.A(1023682735);
            return FormatDouble(set.ViewState, last.Value, appendUnit);
        }
    }
}
