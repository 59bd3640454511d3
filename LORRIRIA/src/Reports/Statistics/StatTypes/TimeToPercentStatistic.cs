using System;

using System.Linq;
using LORRIRIA.Helper_Classes;

namespace LORRIRIA.Reports.Statistics.StatTypes
{
    [Serializable]
    public class TimeToPercentStatistic : SingleDoubleStatistic
    {
        /// <summary>
        /// Threshold is a percentage, so 66 means 66% of the way from min to max. CalcChanged is
        /// cleared afterwards so a new instance doesn't start out flagged as changed.
        /// </summary>
        public TimeToPercentStatistic()
        {
            Threshold = 66;
            CalcChanged = false;
            OnPropertyChanged("Threshold");
        }

        protected override string NameResource => "TIME_TO_PERCENT";

        protected override string DescriptionResource => "Time to (Threshold)% of the total min-max";

        protected override string FormattedNameResource => "TimeSpanToPercent";

        public override object GetResult(ClippedDatasetVM set,bool appendUnit)
        {
            double min;

            //If its empty there is no result
            if (set.Values.Count == 0) return "N/A";

            //Find max and min within range
            var max = set.Values.Max(a => a.Value);

            // Example: min 20, max 80, Threshold 66 gives 60 * 0.66 + 20 = 59.6.
            min = set.Values.Min(a => a.Value);

            //Subtract to find range and multiply by percent and add the min back to the offset
            var thresholdValue = (max - min) * (Threshold / 100) + min;

            // The sample at StartIndex is not checked. If no sample reaches the value, the result
            // is TimeSpan.Zero, not N/A.
            for (var i = set.StartIndex + 1; i < set.EndIndex; i++)
            {
                // Both times are taken in UTC so a local clock offset change between them doesn't
                // skew the span.
                if (set.ViewState.Values[i].Value >= thresholdValue)
                {
                    //Return the timespan of the difference between the start of the clipped dataset and the time at the found index
                    return set.ViewState.Time[i].ToUniversalTime() - set.DateRange.StartDate.ToUniversalTime();
                }
            }

            return TimeSpan.Zero;
        }

        public override object Clone()
        {
            var calc = new TimeToPercentStatistic();

            calc.Threshold = Threshold;

            // The copy is flagged for recalculation.
            calc.OnCalculationChanged();
            return calc;
        }
    }
}
