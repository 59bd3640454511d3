/*
 * Extends the single-unit statistic with a second, upper threshold. The upper threshold is kept in
 * the same unit as the statistic, fed into the display name and converted whenever the unit
 * changes.
 */
using System;
using VelleNix.Units;

namespace LORRIRIA.Reports.Statistics.StatTypes
{
    [Serializable]
    public abstract class DoubleUnitDoubleStatistic : SingleUnitDoubleStatistic
    {
        private double _upperThreshold;

        public double UpperThreshold
        {
            get { return _upperThreshold; }
            set
            {
                // Equal values return early, so neither a change notification nor a recalculation
                // is raised.
                if (value == _upperThreshold) return;
                _upperThreshold = value;
                OnPropertyChanged("UpperThreshold");
                OnCalculationChanged();
            }
        }

        protected override string GetFormattedName(string format)
        {
            // Format placeholder {0} is the base Threshold, {1} the upper threshold and {2} the
            // unit label.
            return string.Format(format, Threshold, UpperThreshold, Unit.GetLabelOrDefault());
        }

        protected override void CalculateThresholdValues(Unit oldUnit, Unit newUnit)
        {
            base.CalculateThresholdValues(oldUnit, newUnit);
            // The upper threshold is set through the property, so a changed value also raises
            // notification and recalculation.
            UpperThreshold = oldUnit.Convert(UpperThreshold, newUnit);
        }
    }
}
