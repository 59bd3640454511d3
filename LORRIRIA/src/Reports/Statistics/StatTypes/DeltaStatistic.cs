/*
 * Reports the last clipped value minus the first, so a rise is positive and a single value gives
 * zero.
 */
using System;
using System.Linq;


namespace LORRIRIA.Reports.Statistics.StatTypes
{
    [Serializable]
    public class DeltaStatistic : Statistic
    {
        protected override string NameResource => gb.A(1023798165);
        protected override string DescriptionResource => gb.A(1023798188);
        
        public override object GetResult(ClippedDatasetVM set, bool appendUnit)
        {
            // First() and Last() would throw on an empty clip, hence the early return of a
            // resource string.
            if (set.Values.Count == 0)
                return gb.A(1023688830);
            return FormatDouble(set.ViewState,
                set.Values.Last().Value - set.Values.First().Value, appendUnit);
        }
    }
}
