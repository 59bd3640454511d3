/*
 * Returns the number of clipped values as a raw integer. It ignores appendUnit, and an empty clip
 * gives 0.
 */
using System;


namespace LORRIRIA.Reports.Statistics.StatTypes
{
    [Serializable]
    public class CountStatistic : Statistic
    {
        protected override string NameResource => gb.A(1023798412);
        protected override string DescriptionResource => gb.A(1023798427);

        public override object GetResult(ClippedDatasetVM set, bool appendUnit)
        {
            return set.Values.Count;
        }
    }
}
