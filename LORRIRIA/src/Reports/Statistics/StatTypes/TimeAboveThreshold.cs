/*
 * Reports how long a clipped dataset stays above a threshold, either strictly or inclusively.
 * GetResult first checks that the statistic's unit can convert to the view unit. It then converts
 * the threshold into the view unit and passes a comparison predicate to DurationCalculator, which
 * measures how long the predicate holds. IncludeThreshold selects both the comparison and the
 * resource keys used for the displayed name and description.
 */
using VelleNix.Units;
using System;
using System.Linq;

namespace LORRIRIA.Reports.Statistics.StatTypes
{
    [Serializable]
    public class TimeAboveThreshold : InclusiveThresholdStatistic
    {
        #region Resource Strings
        protected override string NameResource
        {
            get
            {
                return IncludeThreshold ? @"Reports_TimeInclusiveAboveThreshold_Name" : @"Reports_TimeAboveThreshold_Name";
            }
        }

        protected override string DescriptionResource
        {
            get
            {
                return IncludeThreshold ? @"Reports_TimeInclusiveAboveThreshold_Description" : @"Reports_TimeAboveThreshold_Description";
            }
        }

        protected override string FormattedNameResource
        {
            get
            {
                return IncludeThreshold ? @"Reports_TimeInclusiveAboveThreshold_FormattedName" : @"Reports_TimeAboveThreshold_FormattedName";
            }
        }
        #endregion

        public override object GetResult(ClippedDatasetVM set, bool appendUnit)
        {
            // A null unit gives "Incompatible", as does a view unit that is neither of a type this
            // unit converts to nor among its listed conversions.
            if (Unit == null || (!Unit.ConversionTypes.Contains(set.ViewState.Unit.Type)
                && !Unit.AllConversionsEU().Contains(set.ViewState.Unit)))
            {
                return @"Incompatible";
            }
            var durationCalculator = new DurationCalculator(set);
            // Threshold is stored in the statistic's own unit, so it is converted once here and
            // every sample is compared in the view unit.
            var localThreshold = Unit.Convert(Threshold, set.ViewState.Unit);
            Func<double, bool> f;
            // With a threshold of 20, a sample of exactly 20 counts only when IncludeThreshold is
            // set.
            if (IncludeThreshold)
            {
                f = (a) => (a >= localThreshold);
            }
            else
            {
                f = (a) => (a > localThreshold);
            }
            return durationCalculator.GetDuration(f);
        }

        public override object Clone()
        {
            // Copies the threshold, unit and inclusive flag, so the clone gives the same result
            // and the same name.
            var stat = new TimeAboveThreshold();
            stat.Threshold = this.Threshold;
            stat.Unit = this.Unit;
            stat.IncludeThreshold = this.IncludeThreshold;
            return stat;
        }
    }
}
