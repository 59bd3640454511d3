/*
 * Collects a new password twice and, unless IsSetPassword is true, the current password too.
 * OK_Click runs its checks in a fixed order, and the first one that fails shows a message and
 * returns, leaving the dialog open. In change mode it authenticates the current user, rejects
 * reuse of the old password and calls Secure.ChangePassword. In set mode those steps are skipped,
 * and the caller reads Password after DialogResult becomes true.
 */
using MTCommon.Extensions;
using LORRIRIA.Security;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace LORRIRIA.Security
{
    public partial class UserPasswordDialog : ObdaLio.IconlessWindow
    {
        /// <summary>
        /// The default of false selects change mode, which requires and checks the old password.
        /// </summary>
        public static readonly DependencyProperty IsSetPasswordProperty = DependencyProperty.Register("IsSetPassword", typeof(bool), typeof(Window), new PropertyMetadata(false));
        public bool IsSetPassword
        {
            get { return (bool)GetValue(IsSetPasswordProperty); }
            set { SetValue(IsSetPasswordProperty, value); }
        }

        /// <summary>
        /// This matches txtPassword only after OK_Click's equality check has passed, so read it
        /// only after the dialog succeeds.
        /// </summary>
        internal string Password => txtConfirmPassword.Password;
        /// <summary>
        /// When this returns false, OK_Click returns with no message, so the hook must show its own
        /// feedback.
        /// </summary>
        internal Func<string, bool> PerformAdditionalValidation { get; set; }

        public UserPasswordDialog()
        {
            InitializeComponent();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            // Check if oldPassword is correct
            if (!IsSetPassword
                && !Secure.AuthenticateCurrentUser(txtOldPassword.Password))
            {
                MessageBox.Show(Properties.Resources.IncorrectPassword, Properties.SecurityRes.IncorrectPasswordNoPunctuation);
                return;
            }

            // Check if the new passwords are the same
            if (!txtPassword.Password.Equals(txtConfirmPassword.Password))
            {
                MessageBox.Show(Properties.Resources.PasswordConfirmationDoesNotMatch, Properties.Resources.PasswordMismatch);
                return;
            }

            // This runs after the match check, so an empty value here means both boxes are empty.
            if (Password == string.Empty)
            {
                MessageBox.Show(Properties.Resources.PasswordCannotBeEmpty, Properties.Resources.EmptyPassword);
                return;
            }

            // Whitespace is rejected here, so the later special-character test cannot be met by a
            // space.
            if (Password.Any(a => a.IsWhiteSpaceExtended()))
            {
                MessageBox.Show(Properties.Resources.PasswordCannotHaveSpaces, Properties.SecurityRes.InvalidPasswordCharacters);
                return;
            }

            // Example: with a minimum of 8 and a capital letter required, "abcdefg1" passes the
            // length check but fails the capital check. Any character that is not a letter or
            // digit counts as special.
            if (Password.Length < Secure.Settings.MinimumPasswordLength
                || (Secure.Settings.PasswordMustIncludeCapitalLetter && !Password.Any(char.IsUpper))
                || (Secure.Settings.PasswordMustIncludeNumber && !Password.Any(char.IsDigit))
                || (Secure.Settings.PasswordMustIncludeSpecialChar && !Password.Any(a => !char.IsLetterOrDigit(a))))
            {
                // Password does not meet requirements
                var message = string.Format(Properties.SecurityRes.CharMinRequirementFormat, Secure.Settings.MinimumPasswordLength);
                // The message lists every enabled rule, not just the ones that failed.
                if (Secure.Settings.PasswordMustIncludeCapitalLetter) message += ", " + Properties.SecurityRes.MustIncludeCapitalLetter;
                if (Secure.Settings.PasswordMustIncludeNumber) message += ", " + Properties.SecurityRes.MustIncludeNumber;
                if (Secure.Settings.PasswordMustIncludeSpecialChar) message += ", " + Properties.SecurityRes.MustIncludeSpecialChar;

                MessageBox.Show(Properties.SecurityRes.PasswordMustMeetRequirementsColon + " " + message, Properties.SecurityRes.PasswordRequirementsNotMet);
                return;
            }

            // Check if someone's trying to use the same password
            if (!IsSetPassword && txtOldPassword.Password.Equals(Password))
            {
                MessageBox.Show(Properties.SecurityRes.TheSamePasswordCannotBeUsedTwice);
                return;
            }

            // Perform any additional validation
            if (PerformAdditionalValidation != null
               && !PerformAdditionalValidation(Password))
            {
                return;
            }

            // Now actually change the password
            if (!IsSetPassword)
            {
                // Only ArgumentException keeps the dialog open with a message; other exceptions
                // propagate.
                try
                {
                    Secure.ChangePassword(txtOldPassword.Password, Password);

                    MessageBox.Show(Properties.SecurityRes.PasswordChangedSuccessfully);
                }
                catch (ArgumentException ex)
                {
                    MessageBox.Show(string.Format(Properties.SecurityRes.UnableToChangePassword0, ex.Message));
                    return;
                }
            }

            // In set mode this is reached without changing anything, so the caller must apply
            // Password itself.
            DialogResult = true;
        }

        /// <summary>
        /// Selecting all on focus means typing replaces the existing content.
        /// </summary>
        private void txtPassword_GotFocus(object sender, RoutedEventArgs e)
        {
            (sender as PasswordBox).SelectAll();
        }
    }
}
