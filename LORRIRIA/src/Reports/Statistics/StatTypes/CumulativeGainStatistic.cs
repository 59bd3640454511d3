/*
 * Sums every upward step between consecutive clipped values, so falls contribute nothing.
 */
using System;
using System.Linq;


namespace LORRIRIA.Reports.Statistics.StatTypes
{
    [Serializable]
    public class CumulativeGainStatistic : Statistic
    {
        protected override string NameResource => gb.A(1023797924);
        protected override string DescriptionResource => gb.A(1023797941);

        public override object GetResult(ClippedDatasetVM set, bool appendUnit)
        {
            if (set.Values.Count == 0)
                return gb.A(1023688830);
            // Starting from the first value makes the first comparison zero. For example, 5, 8, 6,
            // 9 gives 3 + 3 = 6.
            var lastVal = set.Values[0].Value;
            var amount = 0.0;
            foreach (var val in set.Values.Select(a => a.Value))
            {
                if (val - lastVal > 0)
                    amount += val - lastVal;
                lastVal = val;
            }

            return FormatDouble(set.ViewState, amount, appendUnit);
        }
    }
}
