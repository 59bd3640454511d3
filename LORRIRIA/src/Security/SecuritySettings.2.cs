/*
 * Holds account security policy values: a login attempt count with a lockout time, an inactivity
 * lockout switch and duration, a minimum password length, three password character rules, and
 * password expiration with a warning period. Each setter stores the value and raises a change
 * notification only when the new value differs from the current one. The property name passed to
 * the notification comes from StringResolver by id. No setter checks ranges, so zero or negative
 * counts and durations are stored as given. The class is marked Serializable, so its field values,
 * defaults included, can travel with binary serialization.
 */
using System;
using System.Text;
using MTCommon;

namespace LORRIRIA.Security
{
    [Serializable]
    public class SecuritySettings : NotifyPropertyChangedBase
    {
        #region Members

        /// <summary>
        /// Default of 3, read and written through LoginAttempts.
        /// </summary>
        private int _loginAttempts = 3;
        private TimeSpan _lockoutTime = TimeSpan.FromMinutes(30);

        private bool _isInactivityLockoutEnabled = true;
        private TimeSpan _inactivityDuration = TimeSpan.FromMinutes(30);

        /// <summary>
        /// Default of 6. The password character switches below all start as true.
        /// </summary>
        private int _minimumPasswordLength = 6;

        private bool _passMustIncludeSpecial = true;
        private bool _passMustIncludeNumber = true;
        private bool _passMustIncludeCapLetter = true;

        private bool _isPasswordExpirationEnabled = true;
        /// <summary>
        /// Both default in days, while the lockout and inactivity durations default in minutes.
        /// </summary>
        private TimeSpan _passwordExpiration = TimeSpan.FromDays(30);
        private TimeSpan _passwordWarning = TimeSpan.FromDays(3);

        #endregion Members

        #region Properties

        public int LoginAttempts
        {
            get { return (_loginAttempts); }
            set
            {
                // Equality guard: writing the value that is already held raises no notification,
                // so bound listeners ignore no-op writes.
                if (_loginAttempts != value)
                {
                    _loginAttempts = value;
                    // Raised after the field is assigned, so a handler that reads LoginAttempts
                    // sees the new value.
                    OnPropertyChanged(StringResolver.GetString(1311413291));
                }
            }
        }

        public TimeSpan LockoutTime
        {
            get { return (_lockoutTime); }
            set
            {
                // TimeSpan compares by ticks, so 30 minutes and 1800 seconds count as equal and
                // raise no notification.
                if (_lockoutTime != value)
                {
                    _lockoutTime = value;
                    OnPropertyChanged(StringResolver.GetString(1311413343));
                }
            }
        }

        public bool IsInactivityLockoutEnabled
        {
            get { return (_isInactivityLockoutEnabled); }
            set
            {
                if (_isInactivityLockoutEnabled != value)
                {
                    _isInactivityLockoutEnabled = value;
                    OnPropertyChanged(StringResolver.GetString(1311472024));
                }
            }
        }

        public TimeSpan InactivityDuration
        {
            get { return (_inactivityDuration); }
            set
            {
                if (_inactivityDuration != value)
                {
                    _inactivityDuration = value;
                    OnPropertyChanged(StringResolver.GetString(1311472059));
                }
            }
        }

        public int MinimumPasswordLength
        {
            get { return (_minimumPasswordLength); }
            set
            {
                // There is no lower bound, so 0 or a negative length is accepted and reported like
                // any other change.
                if (_minimumPasswordLength != value)
                {
                    _minimumPasswordLength = value;
                    OnPropertyChanged(StringResolver.GetString(1311413361));
                }
            }
        }

        public bool PasswordMustIncludeSpecialChar
        {
            get { return (_passMustIncludeSpecial); }
            set
            {
                if (_passMustIncludeSpecial != value)
                {
                    _passMustIncludeSpecial = value;
                    OnPropertyChanged(StringResolver.GetString(1311413357));
                }
            }
        }

        public bool PasswordMustIncludeNumber
        {
            get { return (_passMustIncludeNumber); }
            set
            {
                if (_passMustIncludeNumber != value)
                {
                    _passMustIncludeNumber = value;
                    OnPropertyChanged(StringResolver.GetString(1311413424));
                }
            }
        }

        public bool PasswordMustIncludeCapitalLetter
        {
            get { return (_passMustIncludeCapLetter); }
            set
            {
                if (_passMustIncludeCapLetter != value)
                {
                    _passMustIncludeCapLetter = value;
                    OnPropertyChanged(StringResolver.GetString(1311413456));
                }
            }
        }

        public bool IsPasswordExpirationEnabled
        {
            get { return (_isPasswordExpirationEnabled); }
            set
            {
                if (_isPasswordExpirationEnabled != value)
                {
                    _isPasswordExpirationEnabled = value;
                    OnPropertyChanged(StringResolver.GetString(1311413497));
                }
            }
        }

        public TimeSpan PasswordExpiration
        {
            get { return (_passwordExpiration); }
            set
            {
                // Stored as given, without any comparison to PasswordWarning.
                if (_passwordExpiration != value)
                {
                    _passwordExpiration = value;
                    OnPropertyChanged(StringResolver.GetString(1311413019));
                }
            }
        }

        public TimeSpan PasswordWarning
        {
            get { return (_passwordWarning); }
            set
            {
                if (_passwordWarning != value)
                {
                    _passwordWarning = value;
                    // Each id passed to StringResolver is distinct among these setters, so
                    // listeners can tell which property changed.
                    OnPropertyChanged(StringResolver.GetString(1311413042));
                }
            }
        }

        #endregion Properties
    }
}
