/*
 * Holds the trigger flags and the trigger mode: low and high enables, enables for each of the X, Y
 * and Z axes, and whether memory is filled on the first trigger. Unlike TriggerSettings, every
 * setter stores the value and raises a change notification without comparing it to the current
 * value. Clone copies all seven values into a new instance.
 */
namespace VelleNix.Configuration
{
    using MTCommon;
    using VelleNix.Helpers;
    public class TriggerStatus : NotifyPropertyChangedBase
    {
        private bool _isLowTriggerEnabled;
        private bool _isHighTriggerEnabled;
        private TriggerMode _triggerMode;
        private bool _fillMemoryOnFirstTrigger;
        private bool _isXAxisTriggerEnabled;
        private bool _isYAxisTriggerEnabled;
        private bool _isZAxisTriggerEnabled;
        public bool IsLowTriggerEnabled
        {
            get
            {
                return _isLowTriggerEnabled;
            }
            set
            {
                // This notifies on every assignment, even when the value is unchanged, so writing
                // the same value still triggers listeners.
                _isLowTriggerEnabled = value;
                OnPropertyChanged(f.A(-1943374985));
            }
        }
        public bool IsHighTriggerEnabled
        {
            get
            {
                return _isHighTriggerEnabled;
            }
            set
            {
                _isHighTriggerEnabled = value;
                OnPropertyChanged(f.A(-1943374959));
            }
        }
        public TriggerMode TriggerMode
        {
            get
            {
                return _triggerMode;
            }
            set
            {
                _triggerMode = value;
                OnPropertyChanged(f.A(-1943374934));
            }
        }
        public bool FillMemoryOnFirstTrigger
        {
            get
            {
                return _fillMemoryOnFirstTrigger;
            }
            set
            {
                _fillMemoryOnFirstTrigger = value;
                OnPropertyChanged(f.A(-1943374916));
            }
        }
        public bool IsXAxisTriggerEnabled
        {
            get
            {
                return _isXAxisTriggerEnabled;
            }
            set
            {
                _isXAxisTriggerEnabled = value;
                OnPropertyChanged(f.A(-1943374883));
            }
        }
        public bool IsYAxisTriggerEnabled
        {
            get
            {
                return _isYAxisTriggerEnabled;
            }
            set
            {
                _isYAxisTriggerEnabled = value;
                OnPropertyChanged(f.A(-1943374855));
            }
        }
        public bool IsZAxisTriggerEnabled
        {
            get
            {
                return _isZAxisTriggerEnabled;
            }
            set
            {
                _isZAxisTriggerEnabled = value;
                OnPropertyChanged(f.A(-1943376875));
            }
        }
        internal TriggerStatus Clone()
        {
            // Filling the clone through its setters raises seven notifications on the new object,
            // one for each property.
            TriggerStatus clone = new TriggerStatus();
            clone.IsHighTriggerEnabled = IsHighTriggerEnabled;
            clone.IsLowTriggerEnabled = IsLowTriggerEnabled;
            clone.IsXAxisTriggerEnabled = IsXAxisTriggerEnabled;
            clone.IsYAxisTriggerEnabled = IsYAxisTriggerEnabled;
            clone.IsZAxisTriggerEnabled = IsZAxisTriggerEnabled;
            clone.FillMemoryOnFirstTrigger = FillMemoryOnFirstTrigger;
            clone.TriggerMode = this.TriggerMode;
            return clone;
        }
    }
}
