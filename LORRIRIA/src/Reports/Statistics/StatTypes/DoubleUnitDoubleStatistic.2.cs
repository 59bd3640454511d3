/*
 * Extends the single-threshold statistic with an upper threshold. The second threshold takes part
 * in the formatted name and is converted together with the lower one when the unit changes.
 */
using System;

namespace LORRIRIA.Reports.Statistics.StatTypes
{
    [Serializable]
    public abstract class DoubleUnitDoubleStatistic : SingleUnitDoubleStatistic
    {
        private double _upperThreshold;
        /// <summary>
        /// The setter ignores equal values. Otherwise it raises change notification and a
        /// calculation change.
        /// </summary>
        public double UpperThreshold
        {
            get { return _upperThreshold; }
            set
            {
                if (value == _upperThreshold)
                    return;
                _upperThreshold = value;
                OnPropertyChanged("UpperThreshold");
                OnCalculationChanged();
            }
        }

        protected override string GetFormattedName(string format)
        {
            // The format receives the lower threshold as {0}, the upper as {1} and the unit label
            // as {2}.
            return string.Format(format, Threshold, UpperThreshold, Unit.GetLabelOrDefault());
        }

        protected override void CalculateThresholdValues(VelleNix.Units.Unit oldUnit, VelleNix.Units.Unit newUnit)
        {
            base.CalculateThresholdValues(oldUnit, newUnit);
            // The base call converts the lower threshold first, and the upper one is then
            // converted from the same old unit to the same new unit.
            UpperThreshold = oldUnit.Convert(UpperThreshold, newUnit);
        }
    }
}
