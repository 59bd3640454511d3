/*
 * Finds the time from the start of the clipped range to the first sample that a subclass's
 * IsThresholdReached accepts, comparing against the threshold converted into the view's unit. The
 * result is a TimeSpan, or "N/A" when nothing matches.
 */
using System;

using System.Linq;

using VelleNix.Units;

namespace LORRIRIA.Reports.Statistics.StatTypes
{
    [Serializable]
    public abstract class TimeToThresholdStatistic : SingleUnitDoubleStatistic
    {
        protected abstract bool IsThresholdReached(double value, double threshold);

        public override object GetResult(ClippedDatasetVM set, bool appendUnit)
        {
            if (Unit == null || (!Unit.ConversionTypes.Contains(set.ViewState.Unit.Type) &&
                                !Unit.AllConversionsEU().Contains(set.ViewState.Unit))) return "N/A";

            //If its empty there is no result
            if (set.Values.Count == 0) return "N/A";

            var duration = TimeSpan.Zero;
            
            var startTime = set.ViewState.Time[set.StartIndex].ToUniversalTime();

            var localThreshold = Unit.Convert(Threshold, set.ViewState.Unit);

            // Adding each gap between consecutive UTC times sums to Time[i] minus
            // Time[StartIndex]; for example, times 0, 10 and 25 s with a match at the third give
            // 25 s.
            for (int i = set.StartIndex; i < set.EndIndex; i++)
            {
                var endTime = set.ViewState.Time[i].ToUniversalTime();
                duration += endTime - startTime;

                if (IsThresholdReached(set.ViewState.Values[i].Value, localThreshold)) return duration;

                startTime = endTime;
            }
            return "N/A";
        }
    }
}
