/*
 * Holds a numbered coefficient for binding. The number is fixed when the object is built, and the
 * float value raises a change notification only when it really changes.
 */
using System;

namespace LORRIRIA
{
    public class CoefficientValueVM : VelleNix.Helpers.NotifyPropertyChangedBase
    {
        private int _number;
        private float _value;

        public CoefficientValueVM(int number)
        {
            _number = number;
        }

        public int Number
        {
            get { return _number; }
        }

        public float Value
        {
            get { return _value; }
            set
            {
                // object.Equals on boxed floats treats NaN as equal to NaN, so setting NaN twice
                // in a row raises one notification.
                if (object.Equals(_value, value)) return;
                _value = value;
                OnPropertyChanged(nameof(Value));
            }
        }
    }
}
