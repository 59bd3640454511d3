/*
 * Reports the arithmetic mean of the clipped values, formatted through the dataset's view state.
 */
using System;
using System.Linq;


namespace LORRIRIA.Reports.Statistics.StatTypes
{
    [Serializable]
    public class AvgStatistic : Statistic
    {
        protected override string NameResource => gb.A(1023797295);
        protected override string DescriptionResource => gb.A(1023797305);

        public override object GetResult(ClippedDatasetVM set, bool appendUnit)
        {
            // Average() throws on an empty sequence, so an empty clip returns a resource string
            // instead.
            if (set.Values.Count == 0)
                return gb.A(1023688830);
            return FormatDouble(set.ViewState, set.Values.Select(a => a.Value).Average(), appendUnit);
        }
    }
}
