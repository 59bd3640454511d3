/*
 * Measures how long the clipped dataset stays between Threshold and UpperThreshold, with both
 * bounds inclusive. Both limits are stored in Unit and converted into the view's unit. A combined
 * predicate is then handed to DurationCalculator.
 */
using System;

using System.Linq;

using VelleNix.Units;

using LORRIRIA.Helper_Classes;

namespace LORRIRIA.Reports.Statistics.StatTypes
{
    [Serializable]
    public sealed class TimeWithinRangeStatistic : DoubleUnitDoubleStatistic
    {
        protected override string NameResource => "TimeInclusiveOutside";

        protected override string DescriptionResource => "Total duration spent at or between the Threshold and upper Threshold";

        protected override string FormattedNameResource => "TimeInclusiveSpanOutside";

        public override object GetResult(ClippedDatasetVM set,bool appendUnit)
        {
            // Without a Unit, or with a view unit the Unit cannot convert to, the result is "N/A".
            if (Unit == null || (!Unit.ConversionTypes.Contains(set.ViewState.Unit.Type) &&
                                !Unit.AllConversionsEU().Contains(set.ViewState.Unit)))  return "N/A";

            var durationCalculator = new DurationCalculator(set);

            //Convert datasets thresholds to bottom view for comparison
            double localLowerThreshold = Unit.Convert(Threshold, set.ViewState.Unit);
            double localUpperThreshold = Unit.Convert(UpperThreshold, set.ViewState.Unit);

            // Example: bounds of 2 and 8 count values of 2, 5 and 8 but not 8.1; a lower bound
            // above the upper bound matches no value.
            return durationCalculator.GetDuration(value => (value >= localLowerThreshold) && (value <= localUpperThreshold));
            
        }
        public override object Clone()
        {
            var accumCalc = new TimeWithinRangeStatistic();
            accumCalc.Threshold = Threshold;
            accumCalc.UpperThreshold = UpperThreshold;
            accumCalc.Unit = Unit;
            return accumCalc;
        }
    }
}
