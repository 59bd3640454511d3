/*
 * Totals the time a clipped dataset spends meeting a caller-supplied test. Each interval between
 * neighbouring timestamps inside the clip counts in full when the value tested for it passes.
 */
using VelleNix.Units;
using LORRIRIA.Reports.Statistics;
using System;

namespace LORRIRIA.Reports.Statistics.StatTypes
{
    public class DurationCalculator
    {
        private ClippedDatasetVM _set;

        public DurationCalculator(ClippedDatasetVM set)
        {
            _set = set;
        }

        public TimeSpan GetDuration(Func<double, bool> thresholdTest)
        {
            TimeSpan total = TimeSpan.Zero;
            // Runs over the intervals (i − 1, i) inside the clip. With StartIndex 0 and EndIndex
            // 3, that is (0,1) and (1,2).
            for (int i = _set.StartIndex + 1; i < _set.EndIndex; i++)
            {
                int index = i;

                // For state-based units, a value holds until the next sample, so the interval is
                // judged by its starting value instead of its ending one.
                if (_set.ViewState.ViewBaseUnit.Type == UnitType.StateBased)
                {
                    index--;
                }

                double value = _set.ViewState.Values[index].Value;

                if (thresholdTest(value))
                    total += _set.ViewState.Time[i].ToUniversalTime() - _set.ViewState.Time[i - 1].ToUniversalTime();
            }
            return total;
        }
    }
}
