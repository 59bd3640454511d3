using System;

namespace LORRIRIA.Reports.Statistics.StatTypes
{
    public class DurationCalculator
    {
        ClippedDatasetVM _set;

        public DurationCalculator(ClippedDatasetVM set)
        {
            _set = set;
        }

        public TimeSpan GetDuration(Func<double, bool> thresholdTest)
        {
            var duration = TimeSpan.Zero;
            // Each interval runs from sample i-1 to i, so the loop starts one past StartIndex;
            // EndIndex itself is excluded, and fewer than three samples give zero.
            for (int i = _set.StartIndex + 1; i < _set.EndIndex; i++)
            {
                int index = i;
                if (_set.ViewState.ViewBaseUnit.Type == VelleNix.Units.UnitType.State)
                {
                    // For binary sets, the time point is actually the time we changed from a binary state
                    // to the opposite state.
                    index--;
                }

                double val = _set.ViewState.Values[index].Value;
                if (thresholdTest(val))
                {
                    // Both ends go to UTC before subtracting so local clock shifts do not distort
                    // the interval.
                    duration += _set.ViewState.Time[i].ToUniversalTime() - _set.ViewState.Time[i - 1].ToUniversalTime();
                }
            }

            return duration;
        }
    }
}
