/*
 * Holds the value, brush and thickness of a drawn line and raises PropertyChanged for each only
 * when the new value differs from the stored one.
 */
using VelleNix.Helpers;
using System;
using System.Windows.Media;
using MTCommon;

namespace LORRIRIA.Reports
{
    /// <summary>
    /// Value, brush and thickness of a line drawn in a view.
    /// </summary>
    internal sealed class LineMarkerViewModel : NotifyPropertyChangedBase
    {
        private double _value;
        private Brush _brush;
        private double _thickness;

        public double Value
        {
            get { return _value; }
            set
            {
                // Exact double comparison; since NaN never equals itself, assigning NaN notifies
                // every time.
                if (value == _value)
                    return;

                _value = value;
                // Each change is also written to the console before the notification.
                Console.WriteLine("Value changed: " + Value.ToString());
                OnPropertyChanged("Value");
            }
        }

        public Brush Brush
        {
            get { return _brush; }
            set
            {
                // Reference comparison: an equal but distinct Brush instance still counts as a
                // change.
                if (value == _brush)
                    return;

                _brush = value;
                OnPropertyChanged("Brush");
            }
        }

        public double Thickness
        {
            get { return _thickness; }
            set
            {
                if (value == _thickness)
                    return;

                _thickness = value;
                OnPropertyChanged("Thickness");
            }
        }
    }
}
