using System;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Microsoft.Research.DynamicDataDisplay.Charts.Axes;

namespace LORRIRIA.Reports.Graph
{
    /// <summary>
    /// Ticks for a vertical axis of normalised data. The plotted value is (value + Offset) * Gain
    /// (see GraphDatasetNormaliser.GainOffset), so ticks are chosen at round values of the unit
    /// itself, never closer together than MinStep (the unit's resolution), and then placed at their
    /// normalised positions.
    /// </summary>
    public class MTNumericTicksProvider : NumericTicksProvider
    {
        private double _minStep;
        private double _gain = 1;
        private double _offset;

        public double MinStep
        {
            get { return _minStep; }
            set
            {
                if (value == _minStep)
                    return;
                _minStep = value;
                RaiseChanged();
            }
        }

        public double Gain
        {
            get { return _gain; }
            set
            {
                if (value == _gain)
                    return;
                _gain = value;
                RaiseChanged();
            }
        }

        public double Offset
        {
            get { return _offset; }
            set
            {
                if (value == _offset)
                    return;
                _offset = value;
                RaiseChanged();
            }
        }

        public override ITicksInfo<double> GetTicks(Range<double> range, int ticksCount)
        {
            // The visible range in the unit's own values.
            var unitRange = new Range<double>(range.Min / Gain - Offset, range.Max / Gain - Offset);

            ITicksInfo<double> ticks = base.GetTicks(unitRange, ticksCount);
            // Fewer ticks until their spacing is no finer than the resolution.
            while (MinStep > 0 && ticksCount > 1 && ticks.Info is double step && step < MinStep)
            {
                ticksCount = DecreaseTickCount(ticksCount);
                ticks = base.GetTicks(unitRange, ticksCount);
            }

            var normalised = new double[ticks.Ticks.Length];
            for (int i = 0; i < normalised.Length; i++)
            {
                normalised[i] = (ticks.Ticks[i] + Offset) * Gain;
            }

            return new TicksInfo<double> { Ticks = normalised, TickSizes = ticks.TickSizes, Info = ticks.Info };
        }
    }
}
