/*
 * Groups the settings for one trigger: a status object, a sample count, and seven sets of high and
 * low limits covering the main setpoint, the start and stop setpoints, and the X, Y and Z axes.
 * Each setter raises a change notification only when the new value differs from the current one.
 * The limit and status setters compare references, so assigning a new object with identical
 * numbers still notifies, while changing High or Low on the current object raises nothing at this
 * level. The constructor ensures that no member starts out null, and Clone builds new objects so
 * the copy shares no mutable state with the source.
 */
namespace VelleNix.Configuration
{
    using MTCommon;
    using VelleNix.Helpers;
    public class TriggerSettings : NotifyPropertyChangedBase
    {
        private int _samples;
        private TriggerStatus _status;
        private SetpointLimits _setpoint;
        private SetpointLimits _startSetpoint;
        private SetpointLimits _stopSetpoint;
        private SetpointLimits _xAxis;
        private SetpointLimits _yAxis;
        private SetpointLimits _zAxis;
        public TriggerStatus Status
        {
            get
            {
                return _status;
            }
            set
            {
                // This is a reference comparison, not a value comparison, because of the casts to
                // object.
                if ((object)_status != (object)value)
                {
                    _status = value;
                    OnPropertyChanged(f.A(-1943380987));
                }
            }
        }
        public SetpointLimits Setpoint
        {
            get
            {
                return _setpoint;
            }
            set
            {
                if ((object)_setpoint != (object)value)
                {
                    _setpoint = value;
                    OnPropertyChanged(f.A(-1943375089));
                }
            }
        }
        public SetpointLimits StartSetpoint
        {
            get
            {
                return _startSetpoint;
            }
            set
            {
                if ((object)_startSetpoint != (object)value)
                {
                    _startSetpoint = value;
                    OnPropertyChanged(f.A(-1943375076));
                }
            }
        }
        public SetpointLimits StopSetpoint
        {
            get
            {
                return _stopSetpoint;
            }
            set
            {
                if ((object)_stopSetpoint != (object)value)
                {
                    _stopSetpoint = value;
                    OnPropertyChanged(f.A(-1943375056));
                }
            }
        }
        public int Samples
        {
            get
            {
                return _samples;
            }
            set
            {
                if (_samples != value)
                {
                    _samples = value;
                    OnPropertyChanged(f.A(-1943375035));
                }
            }
        }
        public SetpointLimits XAxis
        {
            get
            {
                return _xAxis;
            }
            set
            {
                if ((object)_xAxis != (object)value)
                {
                    _xAxis = value;
                    OnPropertyChanged(f.A(-1943375021));
                }
            }
        }
        public SetpointLimits YAxis
        {
            get
            {
                return _yAxis;
            }
            set
            {
                if ((object)_yAxis != (object)value)
                {
                    _yAxis = value;
                    OnPropertyChanged(f.A(-1943375009));
                }
            }
        }
        public SetpointLimits ZAxis
        {
            get
            {
                return _zAxis;
            }
            set
            {
                if ((object)_zAxis != (object)value)
                {
                    _zAxis = value;
                    OnPropertyChanged(f.A(-1943374997));
                }
            }
        }
        /// <summary>
        /// Every reference member starts as a new object, so the getters never return null on a new
        /// instance.
        /// </summary>
        public TriggerSettings()
        {
            _status = new TriggerStatus();
            _setpoint = new SetpointLimits();
            _startSetpoint = new SetpointLimits();
            _stopSetpoint = new SetpointLimits();
            _xAxis = new SetpointLimits();
            _yAxis = new SetpointLimits();
            _zAxis = new SetpointLimits();
        }
        internal TriggerSettings Clone()
        {
            // The clone's setters run on a new instance. Every reference assignment gives a
            // different object and raises a notification, while Samples notifies only when it is
            // not zero, its default value.
            TriggerSettings clone = new TriggerSettings();
            clone.Status = Status.Clone();
            // Only High and Low are carried over into the new limits object.
            clone.Setpoint = new SetpointLimits() { High = Setpoint.High, Low = Setpoint.Low, };
            clone.StartSetpoint = new SetpointLimits() { High = StartSetpoint.High, Low = StartSetpoint.Low, };
            clone.StopSetpoint = new SetpointLimits() { High = StopSetpoint.High, Low = StopSetpoint.Low, };
            clone.Samples = Samples;
            clone.XAxis = new SetpointLimits() { High = XAxis.High, Low = XAxis.Low, };
            clone.YAxis = new SetpointLimits() { High = YAxis.High, Low = YAxis.Low, };
            clone.ZAxis = new SetpointLimits() { High = ZAxis.High, Low = ZAxis.Low, };
            return clone;
        }
    }
}
