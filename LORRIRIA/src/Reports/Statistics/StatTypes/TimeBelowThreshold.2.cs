/*
 * Reports how long the clipped dataset stays below a threshold, or at or below it when
 * IncludeThreshold is set. The threshold is stored in its own Unit and converted into the view's
 * unit. A comparison predicate is then passed to DurationCalculator, which produces the duration.
 */
using System;

using System.Linq;


using VelleNix.Units;
using LORRIRIA.Helper_Classes;

namespace LORRIRIA.Reports.Statistics.StatTypes
{
    [Serializable]
    public class TimeBelowThreshold : InclusiveThresholdStatistic
    {
        protected override string NameResource => IncludeThreshold ? "TimeInclusiveBelow" : "TimeBelow";

        protected override string DescriptionResource => IncludeThreshold ? "Total duration spent at or below the Threshold" : "Total duration spent below the Threshold";
        
        protected override string FormattedNameResource => IncludeThreshold ? "TimeInclusiveSpanBelow" : "TimeSpanBelow";

        public override object GetResult(ClippedDatasetVM set,bool appendUnit)
        {

            // Without a Unit, or with a view unit the Unit can neither convert by type nor list in
            // AllConversionsEU, the result is "N/A".
            if (Unit == null || (!Unit.ConversionTypes.Contains(set.ViewState.Unit.Type) &&
                                !Unit.AllConversionsEU().Contains(set.ViewState.Unit)))  return "N/A";

            var durationCalculator = new DurationCalculator(set);

            double localThreshold = Unit.Convert(Threshold, set.ViewState.Unit);

            // Example: with a threshold of 3, a value of 3 counts only when IncludeThreshold is
            // true, while 2.9 counts either way.
            Func<double, bool> isThresholdReached =IncludeThreshold
                ? new Func<double, bool>(value => value <= localThreshold)
                : new Func<double, bool>(value => value < localThreshold);
            return durationCalculator.GetDuration(isThresholdReached);
            
        }
        /// <summary>
        /// The copy carries Threshold, Unit and IncludeThreshold only; add any new setting here
        /// too.
        /// </summary>
        public override object Clone()
        {
            var accumCalc = new TimeBelowThreshold();
            accumCalc.Threshold = Threshold;
            accumCalc.Unit = Unit;
            accumCalc.IncludeThreshold = IncludeThreshold;
            return accumCalc;
        }
    }
}
