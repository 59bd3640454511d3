/*
 * Holds the security policy values for account lockout, inactivity lockout, password complexity
 * and password expiry, each with a default set in its field initializer. Every property setter
 * returns early when the new value equals the stored one. Otherwise it stores the value and calls
 * OnPropertyChanged from the base class with the property's name, so listeners are notified only
 * of real changes.
 */
using VelleNix.Helpers;
using System;

namespace LORRIRIA.Security
{
    /// <summary>
    /// The private fields form the serialized state, so renaming them changes what serialized data
    /// contains.
    /// </summary>
    [Serializable]
    public class SecuritySettings : NotifyPropertyChangedBase
    {
        /// <summary>
        /// Defaults give 3 login attempts and a 30 minute lockout.
        /// </summary>
        private int _loginAttempts = 3;
        private TimeSpan _lockoutTime = TimeSpan.FromMinutes(30);
        private bool _isInactivityLockoutEnabled = true;
        /// <summary>
        /// Defaults turn inactivity lockout on with a 30 minute window.
        /// </summary>
        private TimeSpan _inactivityDuration = TimeSpan.FromMinutes(30);

        /// <summary>
        /// Defaults require at least 6 characters and one special character, one number and one
        /// capital letter.
        /// </summary>
        private int _minimumPasswordLength = 6;
        private bool _passMustIncludeSpecial = true;
        private bool _passMustIncludeNumber = true;
        private bool _passMustIncludeCapLetter = true;

        /// <summary>
        /// Defaults turn expiry on, with a 30 day expiry value and a 3 day warning value.
        /// </summary>
        private bool _isPasswordExpirationEnabled = true;
        private TimeSpan _passwordExpiration = TimeSpan.FromDays(30);
        private TimeSpan _passwordWarning = TimeSpan.FromDays(3);

        public SecuritySettings() { }

        #region Lockout
        // Lockout Parameters
        public int LoginAttempts
        {
            get { return _loginAttempts; }
            set
            {
                // Setting the same count again, for example 3 when 3 is stored, returns here and
                // raises no notification.
                if (_loginAttempts == value)
                    return;
                _loginAttempts = value;
                OnPropertyChanged("LoginAttempts");
            }
        }

        public TimeSpan LockoutTime
        {
            get { return _lockoutTime; }
            set
            {
                // TimeSpan equality compares durations, so assigning TimeSpan.FromMinutes(30)
                // while 30 minutes is stored raises nothing.
                if (_lockoutTime == value)
                    return;
                _lockoutTime = value;
                OnPropertyChanged("LockoutTime");
            }
        }

        // Inactivity Lockout

        public bool IsInactivityLockoutEnabled
        {
            get { return _isInactivityLockoutEnabled; }
            set
            {
                if (_isInactivityLockoutEnabled == value)
                    return;
                _isInactivityLockoutEnabled = value;
                // Each notified name is the property's own name rather than the field's, so
                // listeners that match by name find it.
                OnPropertyChanged("IsInactivityLockoutEnabled");
            }
        }

        public TimeSpan InactivityDuration
        {
            get { return _inactivityDuration; }
            set
            {
                if (_inactivityDuration == value)
                    return;
                _inactivityDuration = value;
                OnPropertyChanged("InactivityDuration");
            }
        }
        #endregion
        #region PasswordParameters
        // Password Requirements
        public int MinimumPasswordLength
        {
            get { return _minimumPasswordLength; }
            set
            {
                if (_minimumPasswordLength == value)
                    return;
                // Any int is stored here, including zero or a negative number.
                _minimumPasswordLength = value;
                OnPropertyChanged("MinimumPasswordLength");
            }
        }

        public bool PasswordMustIncludeSpecialChar
        {
            get { return _passMustIncludeSpecial; }
            set
            {
                if (_passMustIncludeSpecial == value)
                    return;

                _passMustIncludeSpecial = value;
                // The notified name matches the property name "PasswordMustIncludeSpecialChar",
                // not the shorter field name.
                OnPropertyChanged("PasswordMustIncludeSpecialChar");
            }
        }

        public bool PasswordMustIncludeNumber
        {
            get { return _passMustIncludeNumber; }
            set
            {
                if (_passMustIncludeNumber == value)
                    return;
                _passMustIncludeNumber = value;
                OnPropertyChanged("PasswordMustIncludeNumber");
            }
        }

        public bool PasswordMustIncludeCapitalLetter
        {
            get { return _passMustIncludeCapLetter; }
            set
            {
                if (_passMustIncludeCapLetter == value)
                    return;
                _passMustIncludeCapLetter = value;
                OnPropertyChanged("PasswordMustIncludeCapitalLetter");
            }
        }

        // Password Expiration

        public bool IsPasswordExpirationEnabled
        {
            get { return _isPasswordExpirationEnabled; }
            set
            {
                if (_isPasswordExpirationEnabled == value)
                    return;
                _isPasswordExpirationEnabled = value;
                OnPropertyChanged("IsPasswordExpirationEnabled");
            }
        }

        public TimeSpan PasswordExpiration
        {
            get { return _passwordExpiration; }
            set
            {
                if (_passwordExpiration == value)
                    return;
                // Any TimeSpan is stored here, and this setter does not compare it with
                // PasswordWarning.
                _passwordExpiration = value;
                OnPropertyChanged("PasswordExpiration");
            }
        }

        public TimeSpan PasswordWarning
        {
            get { return _passwordWarning; }
            set
            {
                if (_passwordWarning == value)
                    return;
                _passwordWarning = value;
                OnPropertyChanged("PasswordWarning");
            }
        }
        #endregion

    }
}
