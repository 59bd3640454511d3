using System;
using System.Runtime.Serialization;
using System.Text;

using LORRIRIA.Controls;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Reports;
using VelleNix.Units;
using MTCommon;

namespace LORRIRIA.Reports.Statistics.StatTypes
{
    /// <summary>
    /// A class used to represent a Statistic that takes just a single threshold.
    /// </summary>
    [Serializable]
    public abstract class SingleDoubleStatistic : Statistic
    {
        /// <summary>
        /// Set when the threshold or calculation changes, or on deserialization. Until then Name
        /// returns the base name; afterwards it returns the formatted name with the threshold
        /// filled in.
        /// </summary>
        protected bool CalcChanged { get; set; }

        protected abstract string FormattedNameResource { get; }

        public override string Name
        {
            get
            {
                if (CalcChanged)
                {
                    var formatted = LORRIRIA.Properties.StatisticsRes.ResourceManager.GetString(FormattedNameResource);
                    // If the resource has no text for this key, the key itself is used as the
                    // format string.
                    if (string.IsNullOrWhiteSpace(formatted))
                    {
                        formatted = FormattedNameResource;
                    }

                    return GetFormattedName(formatted);
                }

                return base.Name;
            }
        }

        private double _Threshold = 0.0;
        public double Threshold
        {
            get { return this._Threshold; }
            set
            {
                // An equal value returns early, so setting the same threshold again raises no
                // notifications.
                if (value == this._Threshold) { return; }
                this._Threshold = value;
                this.OnPropertyChanged("Threshold");
                OnCalculationChanged();
            }
        }

        /// <summary>
        /// Allows for the derived statistic type to define it's name, and apply variables to it.
        /// </summary>
        protected virtual string GetFormattedName(string format)
        {
            return string.Format(format, this.Threshold);
        }

        /// <summary>
        /// Runs after the fields are restored, so every loaded statistic shows its formatted name.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            this.CalcChanged = true;
        }

        protected override void OnCalculationChanged()
        {
            this.CalcChanged = true;
            this.OnPropertyChanged("CalculationChanged");
            base.OnCalculationChanged();
        }
    }
}
