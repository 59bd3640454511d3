/*
 * Code-behind for a WPF login dialog with two modes: a full username-and-password login, or a
 * password-only recheck of the user already signed in (IsPasswordCheck). A full login takes the
 * result of Secure.LogInUser through a lockout check, password-expiry handling, attempt counting
 * and audit logging, then raises LoginSuccessful and closes. The dialog also lets a user request a
 * password reset. Callers set the mode flags before the window loads, because
 * IconlessWindow_Loaded reads them to prefill the username.
 */
using VelleNix.Auth;
using System;
using System.Collections.Generic;
using System.Windows;
using LORRIRIA.Properties;

namespace LORRIRIA.Security
{
    #region Public Class LoginWindow

    public partial class LoginWindow
    {
        #region Private Members

        private string lastUsername = string.Empty;
        private Dictionary<String, int> dictLoginAttempts = new Dictionary<string, int>();

        #endregion

        #region Public Properties

        /// <summary>
        /// When true, the login button checks only the password against Secure's current user, with
        /// no attempt counting, lockout or expiry handling.
        /// </summary>
        public bool IsPasswordCheck { get; set; }
        /// <summary>
        /// When true, the window opens with the username preset to admin, and this takes precedence
        /// over IsPasswordCheck for prefilling.
        /// </summary>
        public bool IsAdminLogin { get; set; }

        #endregion
        #region Constructors

        public LoginWindow() => InitializeComponent();

        #endregion

        #region Internal Events

        /// <summary>
        /// Raised just before the window closes after a successful login or password check, and
        /// never on failure or cancel.
        /// </summary>
        internal event EventHandler LoginSuccessful;

        #endregion

        #region Server Controls

        private void btnLogIn_Click(object sender, RoutedEventArgs e)
        {
            var username = this.txtUsername.Text;
            var password = this.txtPassword.Password;

            if (IsPasswordCheck)
            {
                if (string.IsNullOrWhiteSpace(password) || !Secure.AuthenticateCurrentUser(password))
                {
                    MessageBox.Show(LORRIRIA.Properties.Resources.IncorrectPassword);
                    return;
                }

                this.LoginSuccessful(this, EventArgs.Empty);
                this.Close();
                return;
            }



            if (string.IsNullOrWhiteSpace(username) || string.IsNullOrWhiteSpace(password))
            {
                MessageBox.Show(SecurityRes.BothUsernameAndPasswordRequired);
                return;
            }

            switch (Secure.LogInUser(username, password))
            {
                case LoginValidationResult.Valid:
                    // A user still inside a lockout period is turned away even with the right
                    // password.
                    if (!CheckUserCanLogIn()) return;

                    // Hidden rather than closed, so the expiry dialogs show on their own and the
                    // window can reappear if the user declines to set a new password.
                    this.Hide();


                    int daysLeft = Secure.GetPasswordExpirationDaysLeft();
                    if (daysLeft <= 0)
                    {
                        MessageBox.Show(SecurityRes.PasswordExpiredMessage);
                        var userPass = new UserPasswordDialog
                        {
                            IsSetPassword = true,
                            PerformAdditionalValidation = (passwordCheck) =>
                            {
                                
                                // Rejects the new password if it already authenticates as the
                                // current user, meaning it equals the present password.
                                if (Secure.AuthenticateCurrentUser(passwordCheck))
                                {
                                    MessageBox.Show(SecurityRes.TheSamePasswordCannotBeUsedTwice);
                                    return false;
                                }

                                return true;
                            }
                        };
                        if (userPass.ShowDialog() == true)
                        {
                            Secure.UpdateCurrentUserPassword(userPass.Password);
                        }
                        else
                        {
                            // Backing out of the required change clears both fields and leaves the
                            // window open without raising LoginSuccessful.
                            this.txtUsername.Text = this.txtPassword.Password = string.Empty;
                            this.Show();
                            return;
                        }
                    }
                    else if (daysLeft <= Math.Ceiling(Secure.Settings.PasswordWarning.TotalDays))
                    {
                        // The warning window is rounded up to whole days: with PasswordWarning at
                        // 6.5 days, any daysLeft from 1 to 7 shows this warning.
                        MessageBox.Show(string.Format(SecurityRes.PasswordExpirationWarningMultiDayFormat, daysLeft));
                    }
                    // The failed-attempt count is cleared only after the login fully succeeds,
                    // including any forced password change.
                    Secure.ResetLoginAttempts(username);
                    Secure.WriteToAuditTrail(AuditTrailRes.LoggedIn);
                    this.LoginSuccessful(this, EventArgs.Empty);
                    this.Close();
                    break;
                case LoginValidationResult.InvalidUsername:
                    MessageBox.Show(SecurityRes.UserDoesNotExist);
                    break;
                case LoginValidationResult.InvalidPassword:
                    // Checked before counting, so attempts made while locked are not counted.
                    if (!CheckUserCanLogIn()) return;

                    var invalidAttempts = Secure.IncrementLoginAttempts(username);

                    // With LoginAttempts at 3, the first two failures report counts 1 and 2
                    // against 3, and the third locks the account. Lockout minutes are rounded up,
                    // so 90 seconds shows as 2.
                    if (invalidAttempts >= Secure.Settings.LoginAttempts)
                    {
                        Secure.LockUser(username);
                        var lockoutTime = Math.Ceiling(Secure.Settings.LockoutTime.TotalMinutes);
                        MessageBox.Show(string.Format(SecurityRes.LockedOutMessageMultiMinuteFormat, username, lockoutTime));
                    }
                    else
                    {
                        MessageBox.Show(string.Format(SecurityRes.IncorrectPasswordAttemptsFormat, invalidAttempts, Secure.Settings.LoginAttempts));
                    }
                    break;
                case LoginValidationResult.Deactivated:
                    MessageBox.Show(string.Format(SecurityRes.AccountDeactivatedFormat, username));
                    break;
                // Any other result leaves the window open with no message.
                default:
                    break;
            }

        }

        /// <summary>
        /// Returns false when the typed username is still locked, and shows the remaining minutes
        /// rounded up (30 seconds shows as 1). Also returns false, with no message, when the
        /// lockout lookup throws ArgumentException.
        /// </summary>
        private bool CheckUserCanLogIn()
        {
            bool result = true;

            try
            {

                TimeSpan timeStillLocked = Secure.GetLockoutTimeRemainingForUser(this.txtUsername.Text);

                if (timeStillLocked > TimeSpan.Zero)
                {
                    var lockoutTime = Math.Ceiling(timeStillLocked.TotalMinutes);
                    MessageBox.Show(string.Format(SecurityRes.UserStillLockedMultiMinuteFormat, this.txtUsername.Text, lockoutTime));
                    result = false;
                }

            }
            catch (ArgumentException)
            {
                result = false;
            }

            return result;

        }

        private void btnCancel_Click(object sender, RoutedEventArgs e) => this.Close();

        /// <summary>
        /// Selects the existing text so typing replaces it instead of appending.
        /// </summary>
        private void txtPassword_GotFocus(Object sender, RoutedEventArgs e) => (sender as System.Windows.Controls.PasswordBox).SelectAll();

        private void IconlessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if (IsAdminLogin)
            {
                this.txtUsername.Text = "admin";
                this.txtPassword.Focus();
                return;
            }

            if (IsPasswordCheck)
            {
                this.txtUsername.Text = Secure.CurrentUser.Username;
            }
        }

        /// <summary>
        /// Checks that the username is non-blank and exists before calling Secure.ResetPassword, so
        /// a reset is never requested for an unknown name.
        /// </summary>
        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            string username = this.txtUsername.Text;
            if (string.IsNullOrWhiteSpace(username))
            {
                MessageBox.Show(SecurityRes.UsernameCannotBeEmpty, SecurityRes.InvalidUsername);
                return;
            }

            if (!Secure.UserExists(username))
            {
                MessageBox.Show(SecurityRes.UserDoesNotExist, SecurityRes.InvalidUsername);
                return;
            }

            Secure.ResetPassword(username);
        }

        #endregion

    }

    #endregion

}
