/*
 * Holds one set of trigger settings: a status, general, start and stop setpoint limits, per-axis
 * limits and a sample count. Only Samples raises PropertyChanged; the other properties are plain
 * auto-properties. Clone builds an independent copy field by field.
 */
using System.ComponentModel;
using VelleNix.Configuration;

namespace VelleNix
{
    public class sTriggerSettings : INotifyPropertyChanged
    {
        private int _samples = 0;
        public TriggerStatus Status { get; set; }
        public SetpointLimits Setpoint { get; set; }
        public SetpointLimits StartSetpoint { get; set; }
        public SetpointLimits StopSetpoint { get; set; }
        public int Samples
        {
            get
            {
                return _samples;
            }
            set
            {
                _samples = value;
                OnPropertyChanged("Samples");
            }
        }
        public SetpointLimits XAxis { get; set; }
        public SetpointLimits YAxis { get; set; }
        public SetpointLimits ZAxis { get; set; }

        /// <summary>
        /// The status and every limit object are created here, so a fresh instance holds no nulls
        /// and Clone can read High and Low straight away.
        /// </summary>
        public sTriggerSettings()
        {
            Status = new TriggerStatus();
            Setpoint = new SetpointLimits();
            StartSetpoint = new SetpointLimits();
            StopSetpoint = new SetpointLimits();
            XAxis = new SetpointLimits();
            YAxis = new SetpointLimits();
            ZAxis = new SetpointLimits();
        }

        /// <summary>
        /// Limits are rebuilt from High and Low rather than shared, and Status uses its own Clone;
        /// the copy starts with no PropertyChanged subscribers.
        /// </summary>
        internal sTriggerSettings Clone()
        {
            sTriggerSettings t = new sTriggerSettings();
            t.Status = Status.Clone();
            t.Setpoint = new SetpointLimits() { High = Setpoint.High, Low = Setpoint.Low };
            t.StartSetpoint = new SetpointLimits() { High = StartSetpoint.High, Low = StartSetpoint.Low };
            t.StopSetpoint = new SetpointLimits() { High = StopSetpoint.High, Low = StopSetpoint.Low };
            t.Samples = Samples;
            t.XAxis = new SetpointLimits() { High = XAxis.High, Low = XAxis.Low };
            t.YAxis = new SetpointLimits() { High = YAxis.High, Low = YAxis.Low };
            t.ZAxis = new SetpointLimits() { High = ZAxis.High, Low = ZAxis.Low };
            return t;
        }

        #region INotifyPropertyChanged Members
        private void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local keeps the null check and the call on the same value
            // if a subscriber detaches in between.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
    }
}// End Namespace
