/*
 * A time-to-threshold statistic that counts the threshold as reached when a value falls to it or
 * below. Clone copies only Threshold and Unit.
 */
using System;

namespace LORRIRIA.Reports.Statistics.StatTypes
{
    [Serializable]
    public sealed class DescendingTimeToThresholdStatistic : TimeToThresholdStatistic
    {
        protected override string NameResource => gb.A(1023795655);
        protected override string FormattedNameResource => gb.A(1023795488);
        protected override string DescriptionResource => gb.A(1023795674);

        protected override bool IsThresholdReached(double value, double threshold)
        {
            // The comparison is inclusive: with a threshold of 50, a value of exactly 50 counts as
            // reached.
            return value <= threshold;
        }

        public override object Clone()
        {
            var clone = new DescendingTimeToThresholdStatistic();
            clone.Threshold = Threshold;
            clone.Unit = Unit;

            return clone;
        }
    }
}
