/*
 * Totals the time during which a predicate holds, adding each gap between consecutive timestamps
 * whose governing value passes the test.
 */
using System;
using VelleNix.Units;


namespace LORRIRIA.Reports.Statistics.StatTypes
{
    public class DurationCalculator
    {
        private readonly ClippedDatasetVM _set;

        public DurationCalculator(ClippedDatasetVM set)
        {
            _set = set;
        }

        public TimeSpan GetDuration(Func<double, bool> thresholdTest)
        {
            var time = TimeSpan.Zero;

            // The loop starts one past StartIndex because each step measures back to the previous
            // timestamp; EndIndex is exclusive.
            for (var calcIdx = _set.StartIndex + 1; calcIdx < _set.EndIndex; calcIdx++)
            {
                var idx = calcIdx;
                // For Interval-type base units, the value is taken from the sample that opens the
                // gap rather than the one that closes it.
                if (_set.ViewState.ViewBaseUnit.Type == UnitType.Interval)
                    idx--;
                var val = _set.ViewState.Values[idx].Value;
                if (thresholdTest(val))
                {
                    time += _set.ViewState.Time[calcIdx].ToUniversalTime() - _set.ViewState.Time[calcIdx - 1].ToUniversalTime();
                }
            }
            return time;
        }
    }
}
