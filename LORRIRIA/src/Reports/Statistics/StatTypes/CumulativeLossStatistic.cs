/*
 * Sums every downward step between consecutive clipped values, so the result is zero or negative.
 */
using System;
using System.Linq;


namespace LORRIRIA.Reports.Statistics.StatTypes
{
    [Serializable]
    public class CumulativeLossStatistic : Statistic
    {
        protected override string NameResource => gb.A(1023797766);
        protected override string DescriptionResource => gb.A(1023797783);

        public override object GetResult(ClippedDatasetVM set, bool appendUnit)
        {
            if (set.Values.Count == 0)
                return gb.A(1023688830);
            // Starting from the first value makes the first comparison zero. For example, 5, 8, 6,
            // 3 gives -2 + -3 = -5.
            var lastVal = set.Values[0].Value;
            var amount = 0.0;
            foreach (var val in set.Values.Select(a => a.Value))
            {
                if (val - lastVal < 0)
                    amount += val - lastVal;
                lastVal = val;
            }

            return FormatDouble(set.ViewState, amount, appendUnit);
        }
    }
}
