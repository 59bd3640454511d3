/*
 * A time-to-threshold statistic that counts the threshold as reached when a value rises to it or
 * above. Clone copies only Threshold and Unit.
 */
using System;


namespace LORRIRIA.Reports.Statistics.StatTypes
{
    [Serializable]
    public sealed class AscendingTimeToThresholdStatistic : TimeToThresholdStatistic
    {
        protected override string NameResource => gb.A(1023795610);
        protected override string FormattedNameResource => gb.A(1023795591);
        protected override string DescriptionResource => gb.A(1023795641);

        protected override bool IsThresholdReached(double value, double threshold)
        {
            // The comparison is inclusive: with a threshold of 50, a value of exactly 50 counts as
            // reached.
            return value >= threshold;
        }

        public override object Clone()
        {
            var clone = new AscendingTimeToThresholdStatistic();
            clone.Threshold = Threshold;
            clone.Unit = Unit;
            return clone;
        }
    }
}
