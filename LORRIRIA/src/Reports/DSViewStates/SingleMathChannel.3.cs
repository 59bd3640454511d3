/*
 * Base for math channels fed by one dataset, the first in the list. Full rebuilds and incremental
 * updates both end in DoCalculation, which is given the reading index to resume from.
 */
using System;
using System.Linq;
using VelleNix;
using VelleNix.Device;
using VelleNix.Extensions;
using LORRIRIA.Statistics.Statistics;

namespace LORRIRIA.Reports.DSViewStates
{
    public abstract class SingleMathChannel : ViewStateMathChannel
    {
        public override int MaxAllowedChannels => 1;
        public Dataset Dataset => _Datasets.FirstOrDefault();

        protected abstract void DoCalculation(int startIndex);

        protected override int GetSetLength()
        {
            var dataset = Dataset;
            return dataset?.Readings.Count ?? 0;
        }

        protected override void OnDataPointAdded(Dataset sender, DataPointsAddedEventArgs e)
            => DoCalculation(_values.Count);

        protected override void ClearAndRecalculate()
        {
            _values.Clear();
            times.Clear();
            status.Clear();
            DoCalculation(0);
        }
    }
}
