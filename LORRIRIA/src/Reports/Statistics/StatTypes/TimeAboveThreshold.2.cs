/*
 * Reports how long the clipped dataset stays above a threshold, or at or above it when
 * IncludeThreshold is set. The threshold is held in its own Unit and converted into the view's
 * unit before any comparison. The duration itself comes from DurationCalculator, given a predicate
 * built from that comparison.
 */
using System;

using System.Linq;


using VelleNix.Units;

using LORRIRIA.Helper_Classes;

namespace LORRIRIA.Reports.Statistics.StatTypes
{
    [Serializable]
    public class TimeAboveThreshold : InclusiveThresholdStatistic
    {
        protected override string NameResource => IncludeThreshold ? "TimeInclusiveAbove" : "TimeAbove";
        
        protected override string DescriptionResource => IncludeThreshold
            ? "Total duration spent at or above the Threshold"
            : "Total duration spent above the Threshold";

        protected override string FormattedNameResource => IncludeThreshold ? "TimeInclusiveSpanAbove" : "TimeSpanAbove";

        public override object GetResult(ClippedDatasetVM set, bool appendUnit)
        {
            // Returns "N/A" when no Unit is set, or when the view unit is neither a convertible
            // type nor among the Unit's AllConversionsEU.
            if (Unit == null || (!Unit.ConversionTypes.Contains(set.ViewState.Unit.Type) &&
                                !Unit.AllConversionsEU().Contains(set.ViewState.Unit))) return "N/A";


            var durationCalculator = new DurationCalculator(set);

            var localThreshold = Unit.Convert(Threshold, set.ViewState.Unit);

            // Example: with a threshold of 5 and IncludeThreshold false, a value of exactly 5 is
            // not counted; with it true, that value is counted.
            Func<double, bool> isThresholdReached = IncludeThreshold
                ? new Func<double, bool>(value => value >= localThreshold)
                : new Func<double, bool>(value => value > localThreshold);


            return durationCalculator.GetDuration(isThresholdReached);

        }
        /// <summary>
        /// Copies only Threshold, Unit and IncludeThreshold, so any new setting must also be copied
        /// here.
        /// </summary>
        public override object Clone()
        {
            var accumCalc = new TimeAboveThreshold();
            accumCalc.Threshold = Threshold;
            accumCalc.Unit = Unit;
            accumCalc.IncludeThreshold = IncludeThreshold;
            return accumCalc;
        }
    }
}
