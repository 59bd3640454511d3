/*
 * Collects and validates the details for a new account or for editing an existing User. Without a
 * User it shows "(New)" and the password fields; with one it prefills the name and email fields
 * and hides the password grid. OK_Click stops at the first failed check with a message box, in
 * this order: password rules from Secure.Settings (only when the grid is visible), email format,
 * then email uniqueness across Secure.Users. On success, edits are written straight into the
 * passed User and DialogResult becomes true; a new account's values are only exposed through the
 * read-only properties.
 */
using System.Linq;
using System.Windows;
using MTCommon.Extensions;

namespace LORRIRIA.Security
{
  public partial class AccountSetupDialog : ObdaLio.IconlessWindow
  {
    private User editUser;

    public AccountSetupDialog()
    {
      InitializeComponent();
      txtUsername.Text = "(New)";
    }

    /// <summary>
    /// Chaining to this() runs InitializeComponent first, so the controls exist before they are
    /// filled.
    /// </summary>
    public AccountSetupDialog(User user) : this()
    {
      editUser = user;
      txtUsername.Text = user.Username;
      // Hiding this grid makes OK_Click skip every password check in edit mode.
      gridPass.Visibility = Visibility.Collapsed;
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
      if (gridPass.Visibility == Visibility.Visible) {
        if (string.IsNullOrWhiteSpace(txtPassword.Password)) {
          MessageBox.Show(Properties.Resources.PasswordCannotBeEmpty,
            Properties.Resources.EmptyPassword);
          return;
        }
        if (!txtPassword.Password.Equals(txtPasswordConfirm.Password)) {
          MessageBox.Show(Properties.Resources.PasswordConfirmationDoesNotMatch,
            LORRIRIA.Properties.Resources.PasswordMismatch);
          return;
        }
        if (Password.Any(c => c.IsWhiteSpaceExtended())) {
          MessageBox.Show(Properties.Resources.PasswordCannotHaveSpaces,
            Properties.SecurityRes.InvalidPasswordCharacters);
          return;
        }
        // Each optional rule passes when its setting is off; "special" means any non-letter,
        // non-digit. Example: minimum 8 with capital required rejects "abcdefg1".
        bool requirementsMet = Password.Length >= Secure.Settings.MinimumPasswordLength
          && (!Secure.Settings.PasswordMustIncludeCapitalLetter || Password.Any(char.IsUpper))
          && (!Secure.Settings.PasswordMustIncludeNumber || Password.Any(char.IsDigit))
          && (!Secure.Settings.PasswordMustIncludeSpecialChar || Password.Any(c => !char.IsLetterOrDigit(c)));
        if (!requirementsMet) {
          // The message lists every enabled rule, not just the ones that failed.
          string requirements = string.Format(Properties.SecurityRes.CharMinRequirementFormat, Secure.Settings.MinimumPasswordLength);
          if (Secure.Settings.PasswordMustIncludeCapitalLetter)
            requirements += ", " + Properties.SecurityRes.MustIncludeCapitalLetter;
          if (Secure.Settings.PasswordMustIncludeNumber)
            requirements += ", " + Properties.SecurityRes.MustIncludeNumber;
          if (Secure.Settings.PasswordMustIncludeSpecialChar)
            requirements += ", " + Properties.SecurityRes.MustIncludeSpecialChar;

          MessageBox.Show(Properties.SecurityRes.PasswordMustMeetRequirementsColon + " " + requirements,
            Properties.SecurityRes.PasswordRequirementsNotMet);
          return;
        }
      }
      if (!txtEmail.Text.IsValidEmail()) {
        MessageBox.Show(Properties.Resources.EmailMustBeInAValidFormat, Properties.Resources.InvalidEmailFormat);
        return;
      }
      // The edited user's own record is excluded by case-insensitive username match, so keeping
      // the same email is not a clash; for a new account every user is compared.
      if (Secure.Users.Any(u => (editUser == null || !u.Username.Equals(editUser.Username,
            System.StringComparison.InvariantCultureIgnoreCase)) && u.Email.Equals(txtEmail.Text,
            System.StringComparison.InvariantCultureIgnoreCase))) {
        MessageBox.Show(Properties.SecurityRes.EmailAssignedToAnotherUser, Properties.SecurityRes.EmailInUse);
        return;
      }
      // Only changed values are assigned, and they go straight into the User passed to the
      // constructor.
      if (editUser != null) {
        if (!editUser.FirstName.Equals(txtFirstName.Text))
          editUser.FirstName = txtFirstName.Text;
        if (!editUser.LastName.Equals(txtLastName.Text))
          editUser.LastName = txtLastName.Text;
        if (!editUser.Email.Equals(txtEmail.Text))
          editUser.Email = txtEmail.Text;
      }
      DialogResult = true;
    }
  }
}
