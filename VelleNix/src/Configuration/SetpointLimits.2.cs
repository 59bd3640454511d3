using VelleNix.Channels;
using VelleNix.Configuration;
using VelleNix.Properties;
using MTCommon;
using MTCommon.Extensions;
using VelleNix.Helpers;

namespace VelleNix.Configuration
{
    /// <summary>
    /// XL Output Setpoint Class
    /// </summary>
    public class SetpointLimits : NotifyPropertyChangedBase
    {
        #region Private Members

        private double _low;
        private double _high;
        #endregion

        #region Constructors

        /// <summary>
        /// Creates a low, high limits setpoint.
        /// </summary>
        public SetpointLimits()
        {
            // Defaults to a 0 to 1 range.
            _low = 0;
            _high = 1;
        }

        /// <summary>
        /// Creates a low, high limits setpoint.
        /// </summary>
        public SetpointLimits(double low, double high)
        {
            // No check is made that low is not above high; either order is stored as given.
            _low = low;
            _high = high;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// High Limit Setpoint.
        /// </summary>
        public double High
        {
            get
            {
                return _high;
            }
            set
            {
                // Equal values raise no notification. NaN never equals itself, so assigning NaN
                // always notifies.
                if (_high == value)
                    return;

                _high = value;
                OnPropertyChanged("High");
            }
        }

        /// <summary>
        /// Low Limit Setpoint.
        /// </summary>
        public double Low
        {
            get
            {
                return _low;
            }
            set
            {
                // As with High, there is no check against the other limit.
                if (_low == value)
                    return;

                _low = value;
                OnPropertyChanged("Low");
            }
        }
        #endregion
    }
}
