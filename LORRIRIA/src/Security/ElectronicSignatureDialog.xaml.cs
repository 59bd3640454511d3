/*
 * Dialog that takes an electronic signature from the logged-in user. Username, password and
 * comments are checked in order, and the first failure shows a message box and leaves the dialog
 * open. The username must match the current user, and the credentials are then authenticated
 * again. On success, Signature holds the accept choice and comments, and DialogResult is set to
 * true. Cancel sets Signature to null.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using MTCommon;
using LORRIRIA.Properties;
using ObdaLio;

namespace LORRIRIA.Security
{
    /// <summary>
    /// Interaction logic for ElectronicSignatureDialog.xaml
    /// </summary>
    public partial class ElectronicSignatureDialog : IconlessWindow
    {
        public ElectronicSignatureDialog()
        {
            InitializeComponent();
            // The default signature is bound as DataContext. Later reassignments of Signature do
            // not change the DataContext.
            Signature = new Signature(true, string.Empty);
            DataContext = Signature;            
        }

        public Signature Signature { get; private set; }
                
        private void btnSign_Click(object sender, RoutedEventArgs e)
        {
            var username = txtUsername.Text;
            var password = txtPassword.Password;
            var comments = txtComments.Text;

            if(string.IsNullOrWhiteSpace(username))
            {
                MessageBox.Show(SecurityRes.UsernameCannotBeEmpty);
                return;
            }

            // The comparison is case-insensitive and culture-invariant, so "ADMIN" matches
            // "admin". Any other name stops here, before authentication is tried.
            if(!username.Equals(Secure.CurrentUser.Username, StringComparison.InvariantCultureIgnoreCase))
            {
                MessageBox.Show(SecurityRes.UsernameRequired);
                return;
            }

            if (string.IsNullOrWhiteSpace(password))
            {
                MessageBox.Show(LORRIRIA.Properties.Resources.PasswordCannotBeEmpty, LORRIRIA.Properties.Resources.EmptyPassword);
                return;
            }

            if(string.IsNullOrWhiteSpace(comments))
            {
                MessageBox.Show(SecurityRes.AdditionalCommentsRequired);
                return;
            }
            
            LoginValidationResult result;

            // Any result other than InvalidUsername or InvalidPassword falls to the default branch
            // and produces a signature.
            result = Secure.AuthenticateUser(username, password);
            
            // need to revalidate the username and password
            // this will prevent a user from logging in with the current account
            // then signing with another
            switch (result)
            {
                case LoginValidationResult.InvalidUsername:
                    MessageBox.Show(SecurityRes.UserDoesNotExist);
                    break;
                case LoginValidationResult.InvalidPassword:
                    MessageBox.Show(LORRIRIA.Properties.Resources.IncorrectPassword);
                    break;
                default:
                    // This replaces the default signature with the user's choice. Setting
                    // DialogResult closes a window shown with ShowDialog.
                    Signature = new Signature(rbAccept.IsChecked.Value, comments);
                    DialogResult = true;
                    break;
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Callers reading Signature after cancel get null. This handler does not set
            // DialogResult.
            Signature = null;
        }
    }
}
