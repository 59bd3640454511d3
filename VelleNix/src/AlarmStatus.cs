/*
 * Holds one channel's alarm and warning flags as change-notifying properties. Each setter returns
 * early when the value is unchanged, so OnPropertyChanged fires only on a real change. IsEnabled
 * is the only setter that touches other properties: switching it to false also clears IsActive and
 * IsWarnActive through their setters, and those notifications are raised before the one for
 * IsEnabled. Clone copies every backing field into a new instance through the public setters.
 */
using System;
using MTCommon;
using VelleNix.Helpers;
#pragma warning disable 1591

namespace VelleNix
{
    /// <summary>
    /// Alarm status for a Channel
    /// </summary>
    public class AlarmStatus : NotifyPropertyChangedBase
    {
        #region Fields
        /// <summary>
        /// Clone reads these backing fields directly, so a new flag needs both a field here and an
        /// assignment there, or it is lost when the status is copied.
        /// </summary>
        private Boolean _isEnabled;
        private Boolean _isActive;
        private Boolean _isHighActive;
        private Boolean _isLowActive;
        private Boolean _isWarnActive;
        private Boolean _allowClear;
        private Boolean _isLowAlarmEnabled;
        private Boolean _isHighAlarmEnabled;
        private Boolean _isLowWarnEnabled;
        private Boolean _isHighWarnEnabled;
        private Boolean _isCumulativeDelayEnabled;
        #endregion

        #region Public Properties
        public Boolean IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                // Equality guard: without it every assignment would raise a change notification,
                // even when nothing changed.
                if (_isEnabled == value)
                {
                    return;
                }

                _isEnabled = value;

                // Only a change to false gets here, so disabling clears the active alarm and
                // warning flags, while enabling leaves them as they were. IsHighActive and
                // IsLowActive are not touched.
                if (!_isEnabled)
                {
                    // Assigning through the properties rather than the fields means listeners get
                    // IsActive and IsWarnActive notifications, and these arrive before the
                    // IsEnabled notification below.
                    IsActive = false;
                    IsWarnActive = false;
                }
                OnPropertyChanged(nameof(IsEnabled));
            }
        }
        public Boolean IsActive
        {
            get
            {
                return _isActive;
            }
            set
            {
                if (_isActive == value)
                {
                    return;
                }

                // IsActive is stored independently of IsHighActive and IsLowActive, so code that
                // derives it from those flags must set it explicitly.
                _isActive = value;
                OnPropertyChanged(nameof(IsActive));
            }
        }
        public Boolean IsHighActive
        {
            get
            {
                return _isHighActive;
            }
            set
            {
                if (value == _isHighActive)
                {
                    return;
                }

                _isHighActive = value;
                OnPropertyChanged(nameof(IsHighActive));
            }
        }
        public Boolean IsLowActive
        {
            get
            {
                return _isLowActive;
            }
            set
            {
                if (value == _isLowActive)
                {
                    return;
                }

                _isLowActive = value;
                OnPropertyChanged(nameof(IsLowActive));
            }
        }
        public Boolean IsWarnActive
        {
            get
            {
                return _isWarnActive;
            }
            set
            {
                if (_isWarnActive == value)
                {
                    return;
                }
                _isWarnActive = value;
                OnPropertyChanged(nameof(IsWarnActive));
            }
        }
        public Boolean AllowClear
        {
            get
            {
                return _allowClear;
            }
            set
            {
                if (_allowClear == value)
                {
                    return;
                }
                _allowClear = value;
                OnPropertyChanged(nameof(AllowClear));
            }
        }
        public Boolean IsLowAlarmEnabled
        {
            get { return _isLowAlarmEnabled; }
            set
            {
                if (_isLowAlarmEnabled == value)
                {
                    return;
                }
                _isLowAlarmEnabled = value;
                OnPropertyChanged(nameof(IsLowAlarmEnabled));
            }
        }
        public Boolean IsHighAlarmEnabled
        {
            get { return _isHighAlarmEnabled; }
            set
            {
                if (_isHighAlarmEnabled == value)
                {
                    return;
                }
                _isHighAlarmEnabled = value;
                OnPropertyChanged(nameof(IsHighAlarmEnabled));
            }
        }

        /// <summary>
        /// These two use the same compare, assign and notify pattern as the properties above,
        /// written on one line each.
        /// </summary>
        public Boolean IsLowWarnEnabled { get { return _isLowWarnEnabled; } set { if (_isLowWarnEnabled == value) return; _isLowWarnEnabled = value; OnPropertyChanged(nameof(IsLowWarnEnabled)); } }
        public Boolean IsHighWarnEnabled { get { return _isHighWarnEnabled; } set { if (_isHighWarnEnabled == value) return; _isHighWarnEnabled = value; OnPropertyChanged(nameof(IsHighWarnEnabled)); } }

        /// <summary>
        /// Flag to signal if Cumulative Delay is Enabled
        /// </summary>
        public bool IsCumulativeDelayEnabled
        {
            get
            {
                return _isCumulativeDelayEnabled;
            }
            set
            {
                if (_isCumulativeDelayEnabled == value)
                {
                    return;
                }

                _isCumulativeDelayEnabled = value;
                OnPropertyChanged(nameof(IsCumulativeDelayEnabled));
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Clone Object
        /// </summary>
        internal AlarmStatus Clone()
        {
            // The clone is built through the setters, so assigning IsEnabled = false to a fresh
            // instance is a no-op and clears nothing.
            AlarmStatus newStatus = new AlarmStatus
            {
                AllowClear = _allowClear,
                IsEnabled = _isEnabled,
                IsActive = _isActive,
                IsHighActive = _isHighActive,
                IsLowActive = _isLowActive,
                IsHighAlarmEnabled = _isHighAlarmEnabled,
                IsHighWarnEnabled = _isHighWarnEnabled,
                IsLowAlarmEnabled = _isLowAlarmEnabled,
                IsLowWarnEnabled = _isLowWarnEnabled,
                IsWarnActive = _isWarnActive,
                IsCumulativeDelayEnabled = _isCumulativeDelayEnabled
            };

            // Only the flag values are transferred, so listeners attached to the original's change
            // notifications are not attached to the returned instance.
            return newStatus;
        }
        #endregion
    }
}
