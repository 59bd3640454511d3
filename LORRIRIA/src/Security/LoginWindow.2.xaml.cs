/*
 * Code-behind for the login dialog, which works in three modes. A full login checks username and
 * password through Secure, then handles lockout, password expiry and failed-attempt counting. The
 * IsPasswordCheck mode only re-checks the current user's password. The IsAdminLogin mode pre-fills
 * the name Admin. Callers must set these flags before the window loads, because
 * IconlessWindow_Loaded reads them to fill the username box. On success the window raises
 * LoginSuccessful and then closes.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace LORRIRIA.Security
{
    public partial class LoginWindow
    {
        #region Fields

        #region private

        private string lastUsername = string.Empty;
        private Dictionary<string, int> dictLoginAttempts = new Dictionary<string, int>();
        #endregion

        #endregion

        #region Properties

        /// <summary>
        /// When true, the login button ignores the username and checks only the password against
        /// Secure's current user. No lockout checks or attempt counting happen in this mode.
        /// </summary>
        public bool IsPasswordCheck { get; set; } = false;

        /// <summary>
        /// When true, the Loaded handler fills in the username Admin and moves focus to the
        /// password box.
        /// </summary>
        public bool IsAdminLogin { get; set; } = false;
        #endregion

        #region Ctors

        public LoginWindow()
        {
            InitializeComponent();
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised just before the window closes after a successful login or password check. The
        /// window is never closed with this event raised on a failed path.
        /// </summary>
        internal event EventHandler LoginSuccessful;

        #endregion

        private void btnLogIn_Click(object sender, RoutedEventArgs e)
        {
            var username = txtUsername.Text;
            var password = txtPassword.Password;

            // Password-check mode returns before any lockout, expiry or audit handling.
            if (IsPasswordCheck)
            {
                if (string.IsNullOrWhiteSpace(password) || !Secure.AuthenticateCurrentUser(password))
                {
                    MessageBox.Show(LORRIRIA.Properties.Resources.IncorrectPassword);
                    return;
                }

                LoginSuccessful(this, EventArgs.Empty);
                this.Close();
                return;
            }

            if (string.IsNullOrWhiteSpace(username) || string.IsNullOrWhiteSpace(password))
            {
                MessageBox.Show(LORRIRIA.Properties.SecurityRes.BothUsernameAndPasswordRequired);
                return;
            }

            switch (Secure.LogInUser(username, password))
            {
                case LoginValidationResult.Valid:
                    // The lockout check runs even after Secure accepts the credentials. A user who
                    // is still locked is refused here, and their attempt counter is left
                    // unchanged.
                    if (!CheckUserCanLogIn())
                    {
                        return;
                    }

                    // The window is hidden rather than closed so that it can be shown again if the
                    // user cancels the forced password change below.
                    this.Hide();

                    var expirationDays = Secure.GetPasswordExpirationDaysLeft();
                    if (expirationDays <= 0)
                    {
                        MessageBox.Show(LORRIRIA.Properties.SecurityRes.PasswordExpiredMessage);
                        var userPasswordDialog = new UserPasswordDialog { IsSetPassword = true };
                        // Secure.AuthenticateCurrentUser succeeds for the new password only if it
                        // equals the current one. In that case the dialog is told to reject it.
                        userPasswordDialog.PerformAdditionalValidation = newPassword =>
                        {
                            if (Secure.AuthenticateCurrentUser(newPassword))
                            {
                                MessageBox.Show(LORRIRIA.Properties.SecurityRes.TheSamePasswordCannotBeUsedTwice);
                                return false;
                            }
                            return true;
                        };

                        if (userPasswordDialog.ShowDialog() == true)
                        {
                            Secure.UpdateCurrentUserPassword(userPasswordDialog.Password);
                        }
                        else
                        {
                            //bail out out!
                            txtUsername.Text = txtPassword.Password = string.Empty;
                            Show();
                            return;
                        }
                    }
                    else if (expirationDays <= Math.Ceiling(Secure.Settings.PasswordWarning.TotalDays))
                    {
                        MessageBox.Show(string.Format(LORRIRIA.Properties.SecurityRes.PasswordExpirationWarningMultiDayFormat, expirationDays));
                    }
                    // The attempt counter is reset and the audit entry is written only after every
                    // check has passed and any required password change is done.
                    Secure.ResetLoginAttempts(username);
                    Secure.WriteToAuditTrail(LORRIRIA.Properties.AuditTrailRes.LoggedIn);
                    LoginSuccessful(this, EventArgs.Empty);
                    Close();
                    break;
                case LoginValidationResult.InvalidUsername:
                    MessageBox.Show(LORRIRIA.Properties.SecurityRes.UserDoesNotExist);
                    break;
                case LoginValidationResult.InvalidPassword:
                    // A user who is already locked is stopped before the counter increments, so
                    // wrong passwords typed during a lockout do not add attempts.
                    if (!CheckUserCanLogIn())
                    {
                        return;
                    }
                    var loginAttempts = Secure.IncrementLoginAttempts(username);
                    // The comparison is greater-or-equal, so with a limit of 3 the third wrong
                    // password locks the account. The lockout time is shown rounded up, for
                    // example 29.2 minutes shows as 30.
                    if (loginAttempts >= Secure.Settings.LoginAttempts)
                    {
                        Secure.LockUser(username);
                        var minutes = Math.Ceiling(Secure.Settings.LockoutTime.TotalMinutes);
                        MessageBox.Show(string.Format(LORRIRIA.Properties.SecurityRes.LockedOutMessageMultiMinuteFormat, username, minutes));
                    }
                    else
                    {
                        MessageBox.Show(string.Format(LORRIRIA.Properties.SecurityRes.IncorrectPasswordAttemptsFormat, loginAttempts, Secure.Settings.LoginAttempts));
                    }
                    break;
                case LoginValidationResult.Deactivated:
                    MessageBox.Show(string.Format(LORRIRIA.Properties.SecurityRes.AccountDeactivatedFormat, username));
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Returns false if Secure reports lockout time remaining, after showing the rounded-up
        /// minutes. It also returns false, without any message, when the lookup throws
        /// ArgumentException. It reads the username from the text box, not from a parameter.
        /// </summary>
        private bool CheckUserCanLogIn()
        {
            var isValid = true;
            try
            {
                var lockoutTimeRemaining = Secure.GetLockoutTimeRemainingForUser(txtUsername.Text);
                if (lockoutTimeRemaining > TimeSpan.Zero)
                {
                    var minutes = Math.Ceiling(lockoutTimeRemaining.TotalMinutes);
                    MessageBox.Show(string.Format(LORRIRIA.Properties.SecurityRes.UserStillLockedMultiMinuteFormat, txtUsername.Text, minutes));
                    isValid = false;
                }
            }
            catch (ArgumentException)
            {
                isValid = false;
            }
            return isValid;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Selects the existing password text when the box gets focus, so typing replaces it.
        /// </summary>
        private void txtPassword_GotFocus(object sender, RoutedEventArgs e)
        {
            (sender as System.Windows.Controls.PasswordBox).SelectAll();
        }

        private void IconlessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if (IsAdminLogin)
            {
                txtUsername.Text = "Admin";
                txtPassword.Focus();
            }
            else if (IsPasswordCheck)
            {
                txtUsername.Text = Secure.CurrentUser.Username;
            }
        }

        /// <summary>
        /// Checks that the username is filled in and that the user exists before asking Secure to
        /// reset the password. An ArgumentException from the reset is shown to the user rather than
        /// passed on.
        /// </summary>
        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            var username = txtUsername.Text;

            if (string.IsNullOrWhiteSpace(username))
            {
                MessageBox.Show(LORRIRIA.Properties.SecurityRes.UsernameCannotBeEmpty, LORRIRIA.Properties.SecurityRes.InvalidUsername);
                return;
            }

            if (!Secure.UserExists(username))
            {
                MessageBox.Show(LORRIRIA.Properties.SecurityRes.UserDoesNotExist, LORRIRIA.Properties.SecurityRes.InvalidUsername);
                return;
            }

            try
            {
                Secure.ResetPassword(username);
            }
            catch (ArgumentException exc)
            {
                MessageBox.Show(exc.Message);
            }
        }
    }
}
