/*
 * Collects a new user's password, name and email, or edits an existing user's name and email. The
 * user constructor hides the password grid, so OK_Click skips the password checks in edit mode.
 * OK_Click then checks the email's format and that no other user in Secure.Users has it, copies
 * changed fields onto the edited user, and sets DialogResult to true. Callers creating a user read
 * the Password, FirstName, LastName and Email properties afterwards.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using MTCommon.Extensions;

namespace LORRIRIA.Security
{
    public partial class AccountSetupDialog : ObdaLio.IconlessWindow
    {

        /// <summary>
        /// Null means create mode; OK_Click uses it to skip this user in the email check and to
        /// decide whether to write fields back.
        /// </summary>
        private User editUser = null;

        public AccountSetupDialog()
        {
            this.InitializeComponent();
            txtUsername.Text = "[Create New User]";
        }

        /// <summary>
        /// Chains to the parameterless constructor so InitializeComponent runs before the controls
        /// are filled.
        /// </summary>
        public AccountSetupDialog(User user) : this()
        {
            editUser = user;
            txtUsername.Text = user.Username;
            gridPass.Visibility = System.Windows.Visibility.Hidden;
            txtFirstName.Text = user.FirstName;
            txtLastName.Text = user.LastName;
            txtEmail.Text = user.Email;
        }

        public string Password { get { return txtPassword.Password; } }

        public string FirstName { get { return txtFirstName.Text; } }

        public string LastName { get { return txtLastName.Text; } }

        public string Email { get { return txtEmail.Text; } }

        private void OK_Click(object sender, RoutedEventArgs e)
        {

            // The grid is visible only in create mode, so an edit never validates or changes the
            // password.
            if(gridPass.Visibility == System.Windows.Visibility.Visible)
            {
                if(string.IsNullOrWhiteSpace(txtPassword.Password))
                {
                    MessageBox.Show(Properties.Resources.PasswordCannotBeEmpty, Properties.Resources.EmptyPassword);
                    return;
                }

                if (!txtPassword.Password.Equals(txtPasswordConfirm.Password))
                {
                    MessageBox.Show(Properties.Resources.PasswordConfirmationDoesNotMatch, Properties.Resources.PasswordMismatch);
                    return;
                }

                if (Password.Any(c => c.IsWhiteSpaceExtended()))
                {
                    MessageBox.Show(Properties.Resources.PasswordCannotHaveSpaces, Properties.SecurityRes.InvalidPasswordCharacters);
                    return;
                }

                // Example: with a minimum of 8 and a capital letter required, "abc12345" has
                // enough characters but no capital letter, so it is rejected.
                if (Password.Length < Secure.Settings.MinimumPasswordLength ||
                   (Secure.Settings.PasswordMustIncludeCapitalLetter && !Password.Any(c => char.IsUpper(c))) ||
                   (Secure.Settings.PasswordMustIncludeNumber && !Password.Any(c => char.IsDigit(c))) ||
                   (Secure.Settings.PasswordMustIncludeSpecialChar && !Password.Any(c => !char.IsLetterOrDigit(c))))
                {
                    // The message lists the minimum length and every enabled rule, including rules
                    // the password already meets.
                    string msg = string.Format(Properties.SecurityRes.CharMinRequirementFormat, Secure.Settings.MinimumPasswordLength);
                    if (Secure.Settings.PasswordMustIncludeCapitalLetter)
                        msg += "\n" + Properties.SecurityRes.MustIncludeCapitalLetter;
                    if (Secure.Settings.PasswordMustIncludeNumber)
                        msg += "\n" + Properties.SecurityRes.MustIncludeNumber;
                    if (Secure.Settings.PasswordMustIncludeSpecialChar)
                        msg += "\n" + Properties.SecurityRes.MustIncludeSpecialChar;

                    MessageBox.Show(Properties.SecurityRes.PasswordMustMeetRequirementsColon + "\n" + msg, Properties.SecurityRes.PasswordRequirementsNotMet);
                    return;
                }
            }

            if (!txtEmail.Text.IsValidEmail())
            {
                System.Windows.MessageBox.Show(Properties.Resources.EmailMustBeInAValidFormat, Properties.Resources.InvalidEmailFormat);
                return;
            }

            // In create mode "" is compared with null, which is never equal, so every user with
            // this email blocks. In edit mode the user whose name matches, ignoring case, is
            // skipped.
            if (Secure.Users.Any(u => (this.editUser != null ? u.Username : "").Equals(this.editUser?.Username, StringComparison.InvariantCultureIgnoreCase) == false && u.Email.Equals(txtEmail.Text, StringComparison.InvariantCultureIgnoreCase)))
            {
                System.Windows.MessageBox.Show(Properties.SecurityRes.EmailAssignedToAnotherUser, Properties.SecurityRes.EmailInUse);
                return;
            }

            if (editUser != null)
            {
                if(!editUser.FirstName.Equals(txtFirstName.Text))
                {
                    editUser.FirstName = txtFirstName.Text;
                }
                if (!editUser.LastName.Equals(txtLastName.Text))
                {
                    editUser.LastName = txtLastName.Text;
                }
                if (!editUser.Email.Equals(txtEmail.Text))
                {
                    editUser.Email = txtEmail.Text;
                }
            }

            // In create mode no User is built here; the caller reads the dialog's properties.
            DialogResult = true;
        }
    }
}
