using System;
using System.Runtime.Serialization;

namespace VelleNix.Units
{
    /// <summary>
    /// Class able to NotifyPropertyChanged (holding the low and high values of a scale).
    /// </summary>
    [Serializable]
    public class Scale : VelleNix.Helpers.NotifyPropertyChangedBase
    {
        /// <summary>
        /// Constructor for a scale from 0 to 0; callers set Low and High.
        /// </summary>
        public Scale()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public Scale(double low, double high)
        {
            _Low = low;
            _High = high;
        }

        /// <summary>
        /// Constructor used during deserialization.
        /// </summary>
        private Scale(SerializationInfo info, StreamingContext context)
        {
            // Both "_Low" and "_High" must be present, or GetDouble throws.
            if (info == null)
                throw new ArgumentNullException("info");

            _Low = info.GetDouble("_Low");
            _High = info.GetDouble("_High");
        }

        private double _Low;
        /// <summary>
        /// Gets or sets a low value.
        /// </summary>
        public double Low
        {
            get { return _Low; }
            set
            {
                // Setting an equal value returns early, so no change notification is raised.
                if (value == _Low)
                    return;
                _Low = value;
                base.OnPropertyChanged("Low");
            }
        }

        private double _High;
        /// <summary>
        /// Gets or sets a high value.
        /// </summary>
        public double High
        {
            get { return _High; }
            set
            {
                if (value == _High)
                    return;
                _High = value;
                base.OnPropertyChanged("High");
            }
        }
    }
}
