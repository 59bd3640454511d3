using MTCommon;
using System;
using System.Runtime.Serialization;

namespace VelleNix.Units
{
    /// <summary>
    /// Represents a generic scale
    /// </summary>
    /// <remarks>
    /// Two of these make up a pair (low, high).
    /// </remarks>
    [Serializable]
    public class Scale : NotifyPropertyChangedBase
    {
        #region Fields

        private double _Low;
        private double _High;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a new instance of the <see cref="Scale"/> class.
        /// </summary>
        /// <param name="low">The low value of this <see cref="Scale"/>.</param>
        /// <param name="high">The high value of this <see cref="Scale"/>.</param>
        public Scale(double low, double high)
        {
            // Fields are set directly, so construction raises no change notification.
            _Low = low;
            _High = high;
        }

        #region ISerializable Implementation

        // Serialization internal members

        /// <summary>
        /// Special constructor used for deserialization
        /// </summary>
        private Scale(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            // Both entries must be present. GetDouble throws when a named entry is missing.
            _Low = info.GetDouble("Low");
            _High = info.GetDouble("High");
        }

        #endregion

        #endregion

        #region Properties

        /// <summary>
        /// Low Point
        /// </summary>
        public double Low
        {
            get { return _Low; }
            set
            {
                // Assigning an equal value raises no notification. A NaN value never compares
                // equal, so it notifies on every set.
                if (value == _Low) return;
                _Low = value;
                OnPropertyChanged("Low");
            }
        }

        /// <summary>
        /// High Point
        /// </summary>
        public double High
        {
            get { return _High; }
            set
            {
                if (value == _High) return;
                _High = value;
                OnPropertyChanged("High");
            }
        }

        #endregion
    }
}
