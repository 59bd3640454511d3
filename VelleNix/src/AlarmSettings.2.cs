/*
 * Holds one alarm's status flags, alarm and warning setpoint limits, and delay, and raises a
 * property-change notification whenever one of them is replaced. The two setpoint properties also
 * subscribe to the SetpointLimits object they hold, so an edit to that object's Low or High is
 * raised again as a change of the whole AlarmSetpoint or WarnSetpoint property. The copy
 * constructor builds new SetpointLimits objects and takes Status from Clone(), so edits to the
 * copy's limits do not reach the source's limits.
 */
using VelleNix.Channels;
using VelleNix.Configuration;
using MTCommon;
using System;
using System.ComponentModel;
using static VelleNix.Configuration.SetpointLimits;

namespace VelleNix
{
    /// <summary>
    /// Configurable settings for alarms
    /// </summary>
    public class AlarmSettings : NotifyPropertyChangedBase
    {
        private TimeSpan _delay;
        private AlarmStatus _status;
        /// <summary>
        /// Null only until a constructor assigns it through the setter, which also attaches the
        /// change handler.
        /// </summary>
        private SetpointLimits _alarmSetpoint;
        private SetpointLimits _warnSetpoint;

        /// <summary>
        /// Setpoints start at 0 to 1 and the delay at zero. The setpoints are assigned through
        /// their setters so the handlers get attached. The Delay setter raises nothing here because
        /// _delay already holds TimeSpan.Zero.
        /// </summary>
        internal AlarmSettings()
        {
            _status = new AlarmStatus();
            AlarmSetpoint = new SetpointLimits(0d, 1d);
            WarnSetpoint = new SetpointLimits(0d, 1d);
            Delay = TimeSpan.Zero;

            InitializePropertyNotifiers();
        }

        /// <summary>
        /// Builds new limit objects from the source's Low and High values instead of reusing the
        /// source's instances. This keeps handler subscriptions on objects that belong to this
        /// copy.
        /// </summary>
        internal AlarmSettings(AlarmSettings alarmSettings)
        {
            _status = alarmSettings.Status.Clone();
            AlarmSetpoint = new SetpointLimits(alarmSettings.AlarmSetpoint.Low, alarmSettings.AlarmSetpoint.High);
            WarnSetpoint = new SetpointLimits(alarmSettings.WarnSetpoint.Low, alarmSettings.WarnSetpoint.High);
            Delay = alarmSettings.Delay;

            InitializePropertyNotifiers();
        }

        #region Public Properties

        /// <summary>
        /// Gets or set the status of the alarm
        /// </summary>
        public AlarmStatus Status
        {
            get => _status;
            set
            {
                // Assigning a value that compares equal with != changes nothing and raises no
                // event.
                if (_status != value)
                {
                    _status = value;
                    OnPropertyChanged(nameof(Status));
                }
            }
        }

        /// <summary>
        /// Gets or sets the low and high limits of the alarm setpoint
        /// </summary>
        public SetpointLimits AlarmSetpoint
        {
            get => _alarmSetpoint;
            set
            {
                // The handler is detached from the old instance before the new one is stored, so
                // later edits to a replaced object no longer raise AlarmSetpoint. The value must
                // not be null, because it is subscribed to right away.
                if (_alarmSetpoint != value)
                {
                    if (_alarmSetpoint != null)
                    {
                        _alarmSetpoint.PropertyChanged -= AlarmSetpoint_PropertyChanged;
                    }

                    _alarmSetpoint = value;
                    _alarmSetpoint.PropertyChanged += AlarmSetpoint_PropertyChanged;
                    OnPropertyChanged(nameof(AlarmSetpoint));
                }
            }
        }

        /// <summary>
        /// Gets or sets the low and high limits of the alarm warning setpoint
        /// </summary>
        public SetpointLimits WarnSetpoint
        {
            get => _warnSetpoint;
            set
            {
                // Same swap as AlarmSetpoint: detach from the old instance, store the new one,
                // attach to it, then notify.
                if (_warnSetpoint != value)
                {
                    if (_warnSetpoint != null)
                    {
                        _warnSetpoint.PropertyChanged -= WarnSetpoint_PropertyChanged;
                    }

                    _warnSetpoint = value;
                    _warnSetpoint.PropertyChanged += WarnSetpoint_PropertyChanged;
                    OnPropertyChanged(nameof(WarnSetpoint));
                }
            }
        }

        /// <summary>
        /// Gets or sets the delay of the alarm
        /// </summary>
        public TimeSpan Delay
        {
            get => _delay;
            set
            {
                // TimeSpan compares by value, so setting the same duration again raises nothing.
                if (_delay != value)
                {
                    _delay = value;
                    OnPropertyChanged(nameof(Delay));
                }
            }
        }

        #endregion

        #region Private Methods

        private void InitializePropertyNotifiers()
        {

        }

        private void Status_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(Status.IsEnabled):
                    if (Status.IsEnabled)
                    {
                        OnPropertyChanged(nameof(Status));
                    }
                    break;
                case nameof(Status.IsLowAlarmEnabled):
                    if (Status.IsLowAlarmEnabled)
                    {
                        OnPropertyChanged(nameof(Status));
                    }
                    break;
                case nameof(Status.IsHighAlarmEnabled):
                    if (Status.IsHighAlarmEnabled)
                    {
                        OnPropertyChanged(nameof(Status));
                    }
                    break;
                case nameof(Status.IsLowWarnEnabled):
                    if (Status.IsLowWarnEnabled)
                    {
                        OnPropertyChanged(nameof(Status));
                    }
                    break;
                case nameof(Status.IsHighWarnEnabled):
                    if (Status.IsHighWarnEnabled)
                    {
                        OnPropertyChanged(nameof(Status));
                    }
                    break;
            }
        }

        /// <summary>
        /// Raises a change on the parent property when Low or High changes inside the held limits,
        /// so listeners on AlarmSettings see it. Any other property name is ignored.
        /// </summary>
        private void AlarmSetpoint_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(AlarmSetpoint.Low):
                    OnPropertyChanged(nameof(AlarmSetpoint));
                    break;
                case nameof(AlarmSetpoint.High):
                    OnPropertyChanged(nameof(AlarmSetpoint));
                    break;
            }
        }

        /// <summary>
        /// Does the same as AlarmSetpoint_PropertyChanged for the warning limits.
        /// </summary>
        private void WarnSetpoint_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(WarnSetpoint.Low):
                    OnPropertyChanged(nameof(WarnSetpoint));
                    break;
                case nameof(WarnSetpoint.High):
                    OnPropertyChanged(nameof(WarnSetpoint));
                    break;
            }
        }

        #endregion
    }
}
