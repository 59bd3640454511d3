/*
 * Adds an IncludeThreshold flag, true by default, to single-threshold statistics. Changing it
 * raises three property notifications and then a calculation change.
 */
using System;
using System.Runtime.Serialization;


namespace LORRIRIA.Reports.Statistics.StatTypes
{
    [Serializable]
    public abstract class InclusiveThresholdStatistic : SingleUnitDoubleStatistic
    {
        /// <summary>
        /// OptionalField lets serialized data without this field still load. OnDeserializing
        /// presets the flag to true so that such data gets the default rather than false.
        /// </summary>
        [OptionalField]
        private bool _includeThreshold;

        protected InclusiveThresholdStatistic()
        {
            _includeThreshold = true;
        }

        public bool IncludeThreshold
        {
            get => _includeThreshold;
            set
            {
                if (_includeThreshold == value)
                    return;


                _includeThreshold = value;

                OnPropertyChanged(gb.A(1023797996));
                OnPropertyChanged(gb.A(1023698947));
                OnPropertyChanged(gb.A(1023763296));
                OnCalculationChanged();
            }
        }

        [OnDeserializing]
        internal void OnDeserializing(StreamingContext context)
        {
            _includeThreshold = true;
        }
    }
}
