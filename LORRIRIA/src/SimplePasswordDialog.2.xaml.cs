/*
 * Password dialog with two modes. Simple mode asks for one password to enter, and the other mode
 * asks for a new password plus a confirmation, checking both before it closes. The constructor
 * flag picks which panel is hidden and which box gets focus. Input reads from the matching box, so
 * callers read it after a true DialogResult.
 */
using ObdaLio;
using System.Windows;
using System.Windows.Controls;
using LORRIRIA.Properties;

namespace LORRIRIA
{
    /// <summary>
    /// Interaction logic for SimplePasswordDialog.xaml
    /// </summary>
    public partial class SimplePasswordDialog : IconlessWindow
    {
        private bool simple;
        public SimplePasswordDialog(bool simpleInput)
        {
            InitializeComponent();
            simple = simpleInput;
            if (simple)
            {
                pnlPasswordConfirm.Visibility = Visibility.Collapsed;
                txtEnterPassword.Focus();
            }
            else
            {
                Title = Resources.SetPassword;
                pnlEnterPassword.Visibility = Visibility.Collapsed;
                txtPassword.Focus();
            }
            this.Refresh();
        }

        /// <summary>
        /// The caption replaces the title set by the chained constructor, including the SetPassword
        /// title in non-simple mode.
        /// </summary>
        public SimplePasswordDialog(bool simpleInput, string caption)
            : this(simpleInput)
        {
            Title = caption;
        }

        public string Input
        {
            get
            {
                var pass = simple ? txtEnterPassword.Password : txtPassword.Password;
                return pass;
            }
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            // The checks apply only when setting a password, so simple mode accepts any input,
            // even an empty one.
            if (!simple)
            {
                if (string.IsNullOrWhiteSpace(Input))
                {
                    MessageBox.Show(Resources.PasswordCannotBeEmpty, Resources.EmptyPassword);
                    return;
                }
                if (!txtPassword.Password.Equals(txtConfirmPassword.Password))
                {
                    MessageBox.Show(Resources.PasswordConfirmationDoesNotMatch, Resources.PasswordMismatch);
                    return;
                }
            }
            DialogResult = true;
        }
    }
}
