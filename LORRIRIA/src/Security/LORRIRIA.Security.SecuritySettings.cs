/*
 * Holds account security policy values: login attempts, lockout time, inactivity lockout, password
 * rules, and password expiry and warning periods. Each value lives in a private field initialised
 * to a default. Each property setter returns early when the new value equals the current one.
 * Otherwise it stores the value and calls OnPropertyChanged from NotifyPropertyChangedBase, so
 * bound listeners see only real changes.
 */
using System;
using System.Xml.Serialization;
using MTCommon;

namespace LORRIRIA.Security
{
    /// <summary>
    /// Marked [Serializable] so the runtime serializer can persist an instance together with its
    /// current field values.
    /// </summary>
    [Serializable]
    public class SecuritySettings : NotifyPropertyChangedBase
    {
        /// <summary>
        /// Defaults to 3. The setter stores any int, including zero or negative, because no range
        /// is enforced in this class.
        /// </summary>
        private int _loginAttempts = 3;
        public int LoginAttempts
        {
            get { return _loginAttempts; }
            set
            {
                // The equality guard suppresses redundant notifications: assigning 3 while the
                // value is already 3 returns before OnPropertyChanged runs.
                if (_loginAttempts == value) return;
                _loginAttempts = value;
                OnPropertyChanged(gb.A(1023784026));
            }
        }

        /// <summary>
        /// Defaults to 30 minutes, a separate value from the 30-minute InactivityDuration below.
        /// </summary>
        private TimeSpan _lockoutTime = TimeSpan.FromMinutes(30d);
        public TimeSpan LockoutTime
        {
            get { return _lockoutTime; }
            set
            {
                // TimeSpan equality compares ticks, so assigning TimeSpan.FromSeconds(1800) to the
                // 30-minute default counts as no change and raises no event.
                if (_lockoutTime == value) return;
                _lockoutTime = value;
                OnPropertyChanged(gb.A(1023784014));
            }
        }

        private bool _isInactivityLockoutEnabled = true;
        public bool IsInactivityLockoutEnabled
        {
            get { return _isInactivityLockoutEnabled; }
            set
            {
                if (_isInactivityLockoutEnabled == value) return;
                _isInactivityLockoutEnabled = value;
                OnPropertyChanged(gb.A(1023700935));
            }
        }

        /// <summary>
        /// Stored independently of IsInactivityLockoutEnabled, so the duration keeps its value
        /// while the flag is false.
        /// </summary>
        private TimeSpan _inactivityDuration = TimeSpan.FromMinutes(30d);
        public TimeSpan InactivityDuration
        {
            get { return _inactivityDuration; }
            set
            {
                if (_inactivityDuration == value) return;
                _inactivityDuration = value;
                OnPropertyChanged(gb.A(1023700772));
            }
        }

        /// <summary>
        /// Defaults to 6 characters. The three boolean rules that follow default to true and are
        /// stored as independent fields.
        /// </summary>
        private int _minimumPasswordLength = 6;
        public int MinimumPasswordLength
        {
            get { return _minimumPasswordLength; }
            set
            {
                if (_minimumPasswordLength == value) return;
                _minimumPasswordLength = value;
                OnPropertyChanged(gb.A(1023784892));
            }
        }

        private bool _passMustIncludeSpecial = true;
        public bool PasswordMustIncludeSpecialChar
        {
            get { return _passMustIncludeSpecial; }
            set
            {
                if (_passMustIncludeSpecial == value) return;
                _passMustIncludeSpecial = value;
                OnPropertyChanged(gb.A(1023784856));
            }
        }

        private bool _passMustIncludeNumber = true;
        public bool PasswordMustIncludeNumber
        {
            get { return _passMustIncludeNumber; }
            set
            {
                if (_passMustIncludeNumber == value) return;
                _passMustIncludeNumber = value;
                OnPropertyChanged(gb.A(1023784957));
            }
        }

        private bool _passMustIncludeCapLetter = true;
        public bool PasswordMustIncludeCapitalLetter
        {
            get { return _passMustIncludeCapLetter; }
            set
            {
                if (_passMustIncludeCapLetter == value) return;
                _passMustIncludeCapLetter = value;
                OnPropertyChanged(gb.A(1023784925));
            }
        }


        private bool _isPasswordExpirationEnabled = true;
        public bool IsPasswordExpirationEnabled
        {
            get { return _isPasswordExpirationEnabled; }
            set
            {
                if (_isPasswordExpirationEnabled == value) return;
                _isPasswordExpirationEnabled = value;
                OnPropertyChanged(gb.A(1023784756));
            }
        }

        /// <summary>
        /// Defaults to 30 days and is kept even while IsPasswordExpirationEnabled is false.
        /// </summary>
        private TimeSpan _passwordExpiration = TimeSpan.FromDays(30d);
        public TimeSpan PasswordExpiration
        {
            get { return _passwordExpiration; }
            set
            {
                if (_passwordExpiration == value) return;
                _passwordExpiration = value;
                OnPropertyChanged(gb.A(1023784714));
            }
        }

        /// <summary>
        /// Defaults to 3 days. This class does not check it against PasswordExpiration, so a
        /// warning longer than the expiration period is stored as given.
        /// </summary>
        private TimeSpan _passwordWarning = TimeSpan.FromDays(3d);
        public TimeSpan PasswordWarning
        {
            get { return _passwordWarning; }
            set
            {
                if (_passwordWarning == value) return;
                _passwordWarning = value;
                OnPropertyChanged(gb.A(1023784819));
            }
        }
    }
}
