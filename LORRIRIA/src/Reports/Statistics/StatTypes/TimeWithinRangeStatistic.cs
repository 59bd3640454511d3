/*
 * Reports how long the clipped dataset's values stay inside a closed range. The lower and upper
 * bounds are kept in the statistic's unit and converted to the view unit after a compatibility
 * check. DurationCalculator then measures how long the inclusive range predicate holds.
 */
using VelleNix.Units;
using System;
using System.Linq;

namespace LORRIRIA.Reports.Statistics.StatTypes
{
    [Serializable]
    public sealed class TimeWithinRangeStatistic : DoubleUnitDoubleStatistic
    {
        #region Resource Strings
        protected override string NameResource
        {
            get
            {
                return @"Reports_TimeWithinRange_Name";
            }
        }

        protected override string DescriptionResource
        {
            get
            {
                return @"Reports_TimeWithinRange_Description";
            }
        }

        protected override string FormattedNameResource
        {
            get
            {
                return @"Reports_TimeWithinRange_FormattedName";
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
            // Both bounds are converted with the same unit, so the range keeps its meaning in the
            // view unit.
            var localLowerThreshold = Unit.Convert(Threshold, set.ViewState.Unit);
            var localUpperThreshold = Unit.Convert(UpperThreshold, set.ViewState.Unit);

            // Both ends are inclusive: with bounds 10 and 20, samples of 10 and 20 both count. If
            // the lower bound exceeds the upper one, no sample can match.
            return durationCalculator.GetDuration((a) => (a >= localLowerThreshold) && (a <= localUpperThreshold));
        }

        public override object Clone()
        {
            // Copies both bounds and the unit, so the clone measures the same range.
            var stat = new TimeWithinRangeStatistic();
            stat.Threshold = this.Threshold;
            stat.UpperThreshold = this.UpperThreshold;
            stat.Unit = this.Unit;
            return stat;
        }
    }
}
