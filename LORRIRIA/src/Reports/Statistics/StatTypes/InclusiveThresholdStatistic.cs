/*
 * Adds an include-threshold flag to a single-unit statistic. The flag defaults to true both on
 * construction and before deserialization.
 */
using System;

namespace LORRIRIA.Reports.Statistics.StatTypes
{
    [Serializable]
    public abstract class InclusiveThresholdStatistic : SingleUnitDoubleStatistic
    {
        [System.Runtime.Serialization.OptionalField]
        bool _includeThreshold;

        protected InclusiveThresholdStatistic()
        {
            _includeThreshold = true;
        }

        public bool IncludeThreshold
        {
            get { return _includeThreshold; }
            set
            {
                if (_includeThreshold == value) return;
                _includeThreshold = value;
                OnPropertyChanged("IncludeThreshold");
                // Both the property name and the field name are announced, so listeners bound to
                // either are updated.
                OnPropertyChanged("_includeThreshold");
                OnPropertyChanged("CombinedWithExisting");
                OnCalculationChanged();
            }
        }

        /// <summary>
        /// Runs before stored fields are read, because the constructor is not run then. Data
        /// lacking the optional field keeps true rather than false.
        /// </summary>
        [System.Runtime.Serialization.OnDeserializing]
        internal void OnDeserializing(System.Runtime.Serialization.StreamingContext context)
        {
            _includeThreshold = true;
        }
    }
}
