/*
 * Holds a unit with a minimum and maximum for a vertical scale and raises a property-change
 * notification whenever one of them is replaced.
 */
using ObdaLio.ViewModels;
using System;

namespace LORRIRIA.Reports.Graph {
    public sealed class VerticalScaleInfo : MTCommon.NotifyPropertyChangedBase {
        private VelleNix.Units.Unit _unit;
        private double _min;
        private double _max;

        public VerticalScaleInfo(VelleNix.Units.Unit unit, double min, double max) {
            _unit = unit;
            _min = min;
            _max = max;
        }

        public VelleNix.Units.Unit Unit {
            get { return _unit; }
            set {
                // Units compare by reference, so an equivalent but distinct instance still
                // notifies.
                if (ReferenceEquals(_unit, value))
                    return;

                _unit = value;

                OnPropertyChanged("Unit");
            }
        }
        public double Min {
            get { return _min; }
            set {
                // double.Equals treats NaN as equal to NaN, so a repeated NaN does not notify; Min
                // is never checked against Max.
                if (_min.Equals(value))
                    return;

                _min = value;

                OnPropertyChanged("Min");
            }
        }
        public double Max {
            get { return _max; }
            set {
                if (_max.Equals(value))
                    return;

                _max = value;

                OnPropertyChanged("Max");
            }
        }
    }
}
