/*
 * Asks for a device's current password and, outside simple mode, sets a new one. The constructor
 * hides panels by mode. Simple input drops the confirmation box, while full input drops the
 * old-password box when the device has no password or advanced or tech support mode is on.
 * OK_Click checks the old password, then in full mode compares the two new entries and writes the
 * new password through a progress dialog before closing with a true result.
 */
using System;
using System.Windows;
using VelleNix;
using ObdaLio;

namespace LORRIRIA
{
    /// <summary>
    /// Interaction logic for PasswordDialog.xaml.
    /// </summary>
    public partial class PasswordDialog : IconlessWindow
    {
        #region Fields
        private Device Device;
        private bool Simple;
        #endregion
        /// <summary>
        /// Constructor.
        /// </summary>
        public PasswordDialog(Device device, bool simpleInput)
        {
            InitializeComponent();
            Device = device;
            Simple = simpleInput;
            Title = $"{Title} {device.ID} (Serial Number: {device.SerialNumber})";

            if (!simpleInput)
            {
                if (!Device.IsPasswordSet || Helpers.IsAdvancedModeEnabled || Helpers.IsTechSupportModeEnabled)
                {
                    pnlOldPassword.Visibility = Visibility.Collapsed;
                    txtPassword.Focus();
                    this.Refresh();
                }
            }

            if (simpleInput)
            {
                pnlPasswordConfirm.Visibility = Visibility.Collapsed;
                txtOldPassword.Focus();
                this.Refresh();
            }
        }


        /// <summary>
        /// Handles OK button click event.
        /// </summary>
        private void OK_Click(object sender, RoutedEventArgs e)
        {
            // The old password is checked only when the device has one and neither mode is on; in
            // full mode those are exactly the cases where the constructor keeps its box visible.
            if (Device.IsPasswordSet && !Device.ValidatePassword(txtOldPassword.Password) && !Helpers.IsAdvancedModeEnabled && !Helpers.IsTechSupportModeEnabled)
            {
                MessageBox.Show(LORRIRIA.Properties.Resources.IncorrectPassword);
                return;
            }

            if (!Simple)
            {
                if (txtPassword.Password.CompareTo(txtConfirmPassword.Password) != 0)
                {
                    MessageBox.Show(LORRIRIA.Properties.Resources.PasswordConfirmationDoesNotMatch);
                    return;
                }

                // Copying the text before the worker starts keeps the PasswordBox, a UI control,
                // from being read off the UI thread.
                string password = txtPassword.Password;

                ProgressDialog dialog = new ProgressDialog(LORRIRIA.Properties.Resources.WritingPasswordEllipsis, true)
                {
                    Owner = this,
                    IsIndeterminate = true,
                    SupportsCancellation = false
                };

                dialog.RunWorkerThreadShowDialog((worker, args) => Device.WritePassword(password));

                if (!dialog.DialogResult.Value)
                {
                    MessageBox.Show(String.Format(LORRIRIA.Properties.Resources.UnableToWritePasswordFormat, dialog.Error.Message), LORRIRIA.Properties.Resources.UnableToWritePassword, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }

            DialogResult = true;
        }
    }
}
