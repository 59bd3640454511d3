using System;

namespace LORRIRIA.Reports
{
    /// <summary>
    /// One value of a view state, boxed so that a row or an adorner can hold the point itself.
    /// A value changed in place (a view's readings converted to its new unit) is announced, so
    /// the grid's cells, bound to HighPoint, show it.
    /// </summary>
    [Serializable]
    public class DBox : VelleNix.Helpers.NotifyPropertyChangedBase
    {
        private double _value;

        public DBox()
        {
        }

        public DBox(double value)
        {
            _value = value;
        }

        public double Value
        {
            get { return _value; }
            set
            {
                if (_value.Equals(value))
                    return;
                _value = value;
                OnPropertyChanged("Value");
                OnPropertyChanged("HighPoint");
            }
        }

        /// <summary>
        /// The value the grid shows for the point.
        /// </summary>
        public double HighPoint
        {
            get { return Value; }
        }
    }
}
