/*
 * Holds a low and a high setpoint bound as doubles and raises a property-changed notification
 * through its base whenever either bound changes. The parameterless constructor starts them at 0
 * and 1.
 */
namespace VelleNix.Configuration
{
    public class SetpointLimits : MTCommon.NotifyPropertyChangedBase
    {
        #region Private

        private double _low;
        private double _high;

        #endregion Private

        #region Ctor

        /// <summary>Instantiates min max setpoints with default values of 0 and 1.</summary>
        public SetpointLimits() { _low = 0; _high = 1; }

        /// <summary>Instantiates min max setpoints.</summary>
        public SetpointLimits(double low, double high) { _low = low; _high = high; }

        #endregion Ctor

        #region Properties

        public double High
        {
            get { return _high; }
            set 
            {
                // The comparison is exact, so assigning the same value returns before notifying
                // and bindings see no event. Neither setter compares High against Low.
                if (_high == value)
                    return;
                _high = value;
                OnPropertyChanged("High");
            }
        }
        
        public double Low
        {
            get { return _low; }
            set 
            {
                if (_low == value)
                    return;
                _low = value;
                OnPropertyChanged("Low");
            }
        }
        #endregion Properties
    }
}
