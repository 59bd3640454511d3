/*
 * Adds an upper limit to the single-threshold statistic so that both limits share one unit. The
 * name format receives the lower threshold, the upper threshold and the unit label as arguments 0
 * to 2, and a unit change converts both limits.
 */
using System;
using VelleNix.Units;


namespace LORRIRIA.Reports.Statistics.StatTypes
{
    [Serializable]
    public abstract class DoubleUnitDoubleStatistic : SingleUnitDoubleStatistic
    {
        private double _upperThreshold;

        /// <summary>
        /// The Upper Limit
        /// </summary>
        public double UpperThreshold
        {
            get => _upperThreshold;
            set
            {

                // An equal value returns early, so reassigning the same limit triggers no
                // notification or recalculation.
                if (value == _upperThreshold)
                    return;

                _upperThreshold = value;
                OnPropertyChanged(gb.A(1023740604));
                OnCalculationChanged();
            }
        }

        protected override string GetFormattedName(string format)
        {
            return string.Format(format, Threshold, UpperThreshold, Unit.GetLabelOrDefault());
        }

        protected override void CalculateThresholdValues(Unit oldUnit, Unit newUnit)
        {
            base.CalculateThresholdValues(oldUnit, newUnit);
            // This runs after the base conversion and goes through the setter, so a changed value
            // raises the usual notifications.
            UpperThreshold = oldUnit.Convert(UpperThreshold, newUnit);
        }
    }
}
