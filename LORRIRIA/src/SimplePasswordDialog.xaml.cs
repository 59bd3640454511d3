/*
 * Prompts for a password in one of two modes: a single field for entering an existing password, or
 * a new password plus confirmation field for setting one. The constructor picks the visible panel
 * and the focused box, Input reads the box that matches the mode, and OK accepts only after
 * set-mode checks pass.
 */
using System;
using System.Windows;

namespace LORRIRIA
{
    /// <summary>
    /// Interaction logic for SimplePasswordDialog.xaml
    /// </summary>
    public partial class SimplePasswordDialog : ObdaLio.IconlessWindow
    {
        /// <summary>
        /// Fixed at construction; it decides which box Input reads and whether OK validates.
        /// </summary>
        private bool simple;

        public SimplePasswordDialog(bool simpleInput)
        {
            InitializeComponent();
            simple = simpleInput;

            if (simple)    // true - simple prompt, false - setting new password
            {
                pnlPasswordConfirm.Visibility = Visibility.Collapsed;
                txtEnterPassword.Focus();
            }
            else
            {
                Title = LORRIRIA.Properties.Resources.SetPassword;
                pnlEnterPassword.Visibility = Visibility.Collapsed;
                txtPassword.Focus();
            }

            ExtensionMethods.Refresh(this);
        }

        /// <summary>
        /// The chained constructor runs first, so caption replaces the SetPassword title in set
        /// mode too.
        /// </summary>
        public SimplePasswordDialog(bool simpleInput, string caption) : this(simpleInput)
        {
            Title = caption;
        }

        public string Input
        {
            get { return simple ? txtEnterPassword.Password : txtPassword.Password; }
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            if (!simple)
            {
                // Only set mode rejects blank or whitespace-only input; simple mode accepts an
                // empty password.
                if (string.IsNullOrWhiteSpace(Input))
                {
                    MessageBox.Show(LORRIRIA.Properties.Resources.PasswordCannotBeEmpty, LORRIRIA.Properties.Resources.EmptyPassword);
                    return;
                }

                // An exact match is required, and on mismatch the dialog stays open for another
                // try.
                if (!(txtPassword.Password.Equals(txtConfirmPassword.Password)))
                {
                    MessageBox.Show(LORRIRIA.Properties.Resources.PasswordConfirmationDoesNotMatch, LORRIRIA.Properties.Resources.PasswordMismatch);
                    return;
                }
            }
            // For a window shown with ShowDialog, this closes it and makes ShowDialog return true.
            DialogResult = true;
        }
    }
}
