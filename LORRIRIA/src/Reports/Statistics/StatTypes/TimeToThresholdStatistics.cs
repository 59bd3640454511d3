/*
 * Two threshold-crossing statistics share all their logic with TimeToThresholdStatistic. They
 * differ only in their resource keys and the direction of the test. The ascending one treats a
 * value at or above the threshold as reached, and the descending one a value at or below it. Each
 * Clone copies Threshold and Unit into a fresh instance.
 */
using VelleNix.Units;
using LORRIRIA.Reports.DSViewStates;
using System;
using MTCommon.Extensions;

namespace LORRIRIA.Reports.Statistics.StatTypes
{
    [Serializable]
    public sealed class AscendingTimeToThresholdStatistic : TimeToThresholdStatistic
    {
        protected override string NameResource
        {
            get
            {
                return "AscendingTimeToThresholdStatistic_Name";
            }
        }

        protected override string FormattedNameResource
        {
            get
            {
                return "AscendingTimeToThresholdStatisticFormatted_Name";
            }
        }

        protected override string DescriptionResource
        {
            get
            {
                return "AscendingTimeToThresholdStatistic_Desc";
            }
        }

        protected override bool IsThresholdReached(double value, double threshold)
        {
            // Equality counts as reached, so a value exactly at the threshold ends the wait.
            return value >= threshold;
        }

        public override object Clone()
        {
            AscendingTimeToThresholdStatistic newItem = new AscendingTimeToThresholdStatistic();

            // Only the threshold and unit are copied. Anything else starts at the new instance's
            // defaults.
            newItem.Threshold = Threshold;
            newItem.Unit = Unit;

            return newItem;
        }
    }
    [Serializable]
    public sealed class DescendingTimeToThresholdStatistic : TimeToThresholdStatistic
    {
       protected override string NameResource
        {
            get
            {
                return "DescendingTimeToThresholdStatistic_Name";
            }
        }

        protected override string FormattedNameResource
        {
            get
            {
                return "DescendingTimeToThresholdStatisticFormatted_Name";
            }
        }

        protected override string DescriptionResource
        {
            get
            {
                return "DescendingTimeToThresholdStatistic_Desc";
            }
        }

        protected override bool IsThresholdReached(double value, double threshold)
        {
            // The mirror of the ascending test: a value falling to the threshold or below counts
            // as reached.
            return value <= threshold;
        }

        public override object Clone()
        {
            DescendingTimeToThresholdStatistic newItem = new DescendingTimeToThresholdStatistic();

            newItem.Threshold = Threshold;
            newItem.Unit = Unit;

            return newItem;
        }
    }
}
