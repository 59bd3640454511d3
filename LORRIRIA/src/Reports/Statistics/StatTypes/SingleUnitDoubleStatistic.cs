using System;
using System.Linq;
using System.Text;

using VelleNix.Units;
using LORRIRIA.Controls;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Reports;
using MTCommon;
namespace LORRIRIA.Reports.Statistics.StatTypes
{
    /// <summary>
    /// A class used to represent a Statistic that takes just a single threshold, but allows the user to select a unit.
    /// </summary>
    [Serializable]
    public abstract class SingleUnitDoubleStatistic : SingleDoubleStatistic, ISetUnitDefault
    {
        private VelleNix.Units.Unit _Unit = null;
        public VelleNix.Units.Unit Unit
        {
            get { return this._Unit; }
            set
            {
                if (value == this._Unit) { return; }
                // The old unit is kept so the threshold can be converted from it before Unit's
                // change notifications are raised.
                Unit oldUnit = this._Unit;
                this._Unit = value;
                this.ConvertThresholds(oldUnit, value);
                this.OnPropertyChanged("Unit");
                OnCalculationChanged();
            }
        }

        /// <summary>
        /// The unit is defined in terms of a string, so perform that conversion.
        /// </summary>
        protected override string GetFormattedName(string format)
        {
            return string.Format(format, this.Threshold, Unit.GetLabelOrDefault());
        }

        /// <summary>
        /// If the unit is converted, also convert the user-defined thresholds.
        /// </summary>
        private void ConvertThresholds(Unit oldUnit, Unit newUnit)
        {
            // The threshold is left unchanged when either unit is null, as on the first
            // assignment, or when the new unit is neither among the old unit's conversion types
            // nor its conversions.
            if (oldUnit == null
                || newUnit == null
                || (oldUnit.ConversionTypes.Contains(newUnit.Type) == false
                    && oldUnit.AllConversionsEU().Contains(newUnit) == false))
            {
                return;
            }

            this.CalculateThresholdValues(oldUnit, newUnit); 
        }

        protected virtual void CalculateThresholdValues(Unit oldUnit, Unit newUnit)
        {
            // Assigning through Threshold raises its own notifications, which come before those
            // for Unit.
            this.Threshold = oldUnit.Convert(this.Threshold, newUnit);
        }

        /// <summary>
        /// Fills in a unit only when none is set, so an existing choice is never replaced.
        /// </summary>
        public void SetUnitDefault(Unit toSet)
        {
            if (this.Unit == null)
            {
                this.Unit = toSet;
            }
        }
    }
}
