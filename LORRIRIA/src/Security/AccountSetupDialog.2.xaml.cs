/*
 * Creates or edits a user's account details in a WPF dialog and checks them when OK is pressed.
 * When the dialog is built with a User, it fills the name and email boxes, hides the password
 * grid, and on OK copies changed fields back onto that User. For a new account, the caller reads
 * the Password, FirstName, LastName and Email properties after the dialog returns true. OK_Click
 * checks the password first and the email second, and it stops at the first failure with a message
 * box, which leaves the dialog open.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using PRIRONOR.Cloud.Common.Controls.Controls;
using ObdaLio;
using Secure;
using Secure.WPFWindows;
using LORRIRIA.Properties;
using MTCommon.Extensions;

namespace LORRIRIA.Security
{
    /// <summary>
    /// Interaction logic for AccountSetupDialog.xaml
    /// </summary>
    public partial class AccountSetupDialog : IconlessWindow
    {
        
        /// <summary>
        /// The user being edited; null means a new account, which turns on the password checks and
        /// skips the write-back at the end of OK_Click.
        /// </summary>
        User editUser = null;

   
        public AccountSetupDialog(User user)
            : this()
        {
            editUser = user;

            txtUsername.Text = user.Username;
            // Hiding the password grid is what makes OK_Click skip every password check for an
            // existing user.
            gridPass.Visibility = System.Windows.Visibility.Collapsed;

            
            txtFirstName.Text = user.FirstName;
            txtLastName.Text = user.LastName;
            txtEmail.Text = user.Email;
            
        }

        public string Password
        {
            get
            {
                return txtPassword.Password;
            }
        }
        public string FirstName
        {
            get
            {
                return txtFirstName.Text; ;
            }
        }
        public string LastName
        {
            get
            {
                return txtLastName.Text;
            }
        }
        public string Email
        {
            get
            {
                return txtEmail.Text;
            }
        }
        
        void OK_Click(object sender, RoutedEventArgs e)
        {
            // validate password
            if (gridPass.Visibility == System.Windows.Visibility.Visible)
            {
                // Checks run in order: empty, mismatch, whitespace, then policy; each failure
                // returns at once, so only the first problem is reported.
                if (string.IsNullOrWhiteSpace(txtPassword.Password))
                {
                    MessageBox.Show(Properties.Resources.PasswordCannotBeEmpty, Properties.Resources.EmptyPassword);
                    return;
                }
                else
                    if (!txtPassword.Password.Equals(txtPasswordConfirm.Password))
                    {
                        MessageBox.Show(Properties.Resources.PasswordConfirmationDoesNotMatch, Properties.Resources.PasswordMismatch);
                        return;
                    }
                    else
                        if (Password.Any(a => a.IsWhiteSpaceExtended()))
                        {
                            MessageBox.Show(Properties.Resources.PasswordCannotHaveSpaces, SecurityRes.InvalidPasswordCharacters);
                            return;
                        }
                        else
                            if (
                                (Password.Length >= Secure.Settings.MinimumPasswordLength) &&
                                (!Secure.Settings.PasswordMustIncludeCapitalLetter || Password.Any(c => char.IsUpper(c))) &&
                                (!Secure.Settings.PasswordMustIncludeNumber || Password.Any(c => char.IsDigit(c))) &&
                                (!Secure.Settings.PasswordMustIncludeSpecialChar || Password.Any(c => !char.IsLetterOrDigit(c)))
                                )
                            {
                                // valid password so just continue
                            }
                            else
                            {
                                // Reached when the policy test fails; with MinimumPasswordLength 8
                                // and a capital letter required, "abcdefg1" has eight characters
                                // but no uppercase and lands here. Any character that is neither
                                // letter nor digit, such as "!", counts as special, while spaces
                                // were already rejected by the whitespace check.
                                string requirements = string.Format(SecurityRes.CharMinRequirementFormat, Secure.Settings.MinimumPasswordLength);
                                // The message always states the minimum length and adds one
                                // CRLF-separated line per enabled rule, whichever rule actually
                                // failed.
                                if (Secure.Settings.PasswordMustIncludeCapitalLetter)
                                    requirements += "\r\n" + SecurityRes.MustIncludeCapitalLetter;
                                if (Secure.Settings.PasswordMustIncludeNumber)
                                    requirements += "\r\n" + SecurityRes.MustIncludeNumber;
                                if (Secure.Settings.PasswordMustIncludeSpecialChar)
                                    requirements += "\r\n" + SecurityRes.MustIncludeSpecialChar;
                                MessageBox.Show(SecurityRes.PasswordMustMeetRequirementsColon + "\r\n\r\n" + requirements, SecurityRes.PasswordRequirementsNotMet);
                                return;                               
                            }
    
            }
            

            // validate email
            if (!txtEmail.Text.IsValidEmail())
            {
                MessageBox.Show(Properties.Resources.EmailMustBeInAValidFormat, Properties.Resources.InvalidEmailFormat);
                return; // stop OK click
            }

            // validate unique email
            if (Secure.Users.Any(u => (editUser == null || !u.Username.Equals(editUser.Username, StringComparison.InvariantCultureIgnoreCase)) && u.Email.Equals(txtEmail.Text, StringComparison.InvariantCultureIgnoreCase)))
            {
                // Emails are compared ignoring case against all users, but any user whose username
                // matches the edited one (also ignoring case) is skipped, so an edited user may
                // keep their own address; a new user is checked against everyone.
                MessageBox.Show(SecurityRes.EmailAssignedToAnotherUser, SecurityRes.EmailInUse);
                return; // stop OK click
            }

            if (editUser != null)
            {
                // Each field is assigned only when it differs by ordinal comparison, so unchanged
                // values never reach the User's setters.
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

            // Setting DialogResult to true closes a dialog shown with ShowDialog and makes that
            // call return true; every early return above leaves it unset.
            DialogResult = true;
        }

    }
}
