/*
 * Holds one device's alarm configuration: an AlarmStatus, alarm and warn SetpointLimits, and a
 * delay, each raising a property change through the base class when it gets a new value. The
 * setpoint setters subscribe to the limits object they store, so an edit to Low or High on it is
 * re-raised as a change of AlarmSetpoint or WarnSetpoint on this object. The copy constructor
 * builds new limits objects from the source's values.
 */
namespace VelleNix
{
	using System.ComponentModel;
	using System;
	using VelleNix.Configuration;
	using MTCommon;
	using VelleNix.Helpers;

	/// <summary>
	/// Represents a device's Alarm settings.
	/// </summary>
	public class AlarmSettings : NotifyPropertyChangedBase
    {
        private TimeSpan delay;
        private AlarmStatus alarmStatus;
        /// <summary>
        /// Backing fields for the setpoints; their setters keep this object's handler attached only
        /// to the instance currently stored here.
        /// </summary>
        private SetpointLimits alarm;
        private SetpointLimits warn;

        /// <summary>
        /// Initializes a new instance of the <see cref="AlarmSettings"/> class.
        /// </summary>
        internal AlarmSettings()
        {
            // Status is written to the field directly, so no Status change is raised here; the
            // setpoints go through their setters so their handlers get attached.
            alarmStatus = new AlarmStatus();
            AlarmSetpoint = new SetpointLimits(0, 1);
            WarnSetpoint = new SetpointLimits(0, 1);
            Delay = TimeSpan.Zero;

            InitializePropertyNotifiers();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AlarmSettings"/> class.
        /// </summary>
        /// <param name="b">The object being cloned.</param>
        internal AlarmSettings(AlarmSettings b)
        {
            alarmStatus = b.Status.Clone();
            // New SetpointLimits are built from Low and High, so the copy and the source never
            // share a limits instance and an edit to one does not notify the other.
            AlarmSetpoint = new SetpointLimits(b.AlarmSetpoint.Low, b.AlarmSetpoint.High);
            WarnSetpoint = new SetpointLimits(b.WarnSetpoint.Low, b.WarnSetpoint.High);
            Delay = b.Delay;

            InitializePropertyNotifiers();
        }

        /// <summary>
        /// Gets or sets the associated <see cref="VelleNix.AlarmStatus"/>.
        /// </summary>
        public AlarmStatus Status
        {
            get => alarmStatus;
            set
            {
                // Reference comparison: assigning the instance already held raises nothing, even
                // if its flags were changed in place.
                if (alarmStatus != value)
                {
                    alarmStatus = value;
                    OnPropertyChanged(nameof(Status));
                }
            }
        }

        /// <summary>
        /// Gets or sets the alarm <see cref="SetpointLimits"/>. Limits are treated as display units.
        /// </summary>
        public SetpointLimits AlarmSetpoint
        {
            get => alarm;
            set
            {
                if (alarm != value)
                {
                    // Unhooking the old limits first keeps a replaced instance from still raising
                    // AlarmSetpoint changes here; the field is null only on the first assignment
                    // from a constructor.
                    if (alarm != null)
                    {
                        alarm.PropertyChanged -= AlarmSetpoint_PropertyChanged;
                    }

                    alarm = value;

                    // The handler is attached to the new value, so value must not be null.
                    alarm.PropertyChanged += AlarmSetpoint_PropertyChanged;
                    OnPropertyChanged(nameof(AlarmSetpoint));
                }
            }
        }

        /// <summary>
        /// Gets or sets the warn <see cref="SetpointLimits"/>. Limits are treated as display units.
        /// </summary>
        public SetpointLimits WarnSetpoint
        {
            get => warn;
            set
            {
                if (warn != value)
                {
                    // Same handover as AlarmSetpoint: detach from the old warn limits, then attach
                    // to the new ones.
                    if (warn != null)
                    {
                        warn.PropertyChanged -= WarnSetpoint_PropertyChanged;
                    }

                    warn = value;

                    warn.PropertyChanged += WarnSetpoint_PropertyChanged;
                    OnPropertyChanged(nameof(WarnSetpoint));
                }
            }
        }

        /// <summary>
        /// Gets or sets the alarm <see cref="TimeSpan"/> delay.
        /// </summary>
        public TimeSpan Delay
        {
            get => delay;
            set
            {
                // TimeSpan compares by ticks, so setting an equal duration, for example
                // TimeSpan.Zero again, raises nothing.
                if (delay != value)
                {
                    delay = value;
                    OnPropertyChanged(nameof(Delay));
                }
            }
        }

        private void InitializePropertyNotifiers()
        {
        }

        private void Status_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(Status.IsEnabled):
                    // In each case a change is raised only when the flag is now true; a flag
                    // turning false produces no Status change.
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
        /// Turns a Low or High edit on the current alarm limits into a change of AlarmSetpoint
        /// itself. nameof yields only the member name, "High" or "Low", so these cases match on the
        /// alarm limits too.
        /// </summary>
        private void AlarmSetpoint_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(WarnSetpoint.High):
                    OnPropertyChanged(nameof(AlarmSetpoint));
                    break;
                case nameof(WarnSetpoint.Low):
                    OnPropertyChanged(nameof(AlarmSetpoint));
                    break;
            }
        }

        private void WarnSetpoint_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Property names other than High and Low from the warn limits are ignored and raise
            // nothing on this object.
            switch (e.PropertyName)
            {
                case nameof(WarnSetpoint.High):
                    OnPropertyChanged(nameof(WarnSetpoint));
                    break;
                case nameof(WarnSetpoint.Low):
                    OnPropertyChanged(nameof(WarnSetpoint));
                    break;
            }
        }
    }
}
