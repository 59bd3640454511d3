/*
 * Shows an about dialog that reports the application, device library and USB driver versions and
 * the trial or registered-user state, and lets the user unlock the software. The constructor reads
 * the private-label VID and PID first, because UpdateSoftwareVersion, UpdateUser and the unlock
 * handler all pass them to Auth.Authorise. The version strings are plain properties filled once
 * during construction. IsTrial, RegisteredUser and SoftwareVersionSuffix are dependency properties
 * that the unlock handler can change later.
 */
using System;
using System.Windows;
using ObdaLio;
using System.Reflection;
using LORRIRIA.Security;

namespace LORRIRIA
{
    public partial class AboutDialog : IconlessWindow
    {
        private string _vid;
        private string _pid;

        public AboutDialog()
        {
            InitializeComponent();
            _vid = LORRIRIA.PrivateLabel.PrivateLabel.LabelingInformation.VID;
            _pid = LORRIRIA.PrivateLabel.PrivateLabel.LabelingInformation.PID;
            
            SoftwareVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            UpdateSoftwareVersion();
            UpdateUser();

            // The version of the device library as loaded.
            DLLVersion = typeof(VelleNix.Communications.CP2102_USB).Assembly.GetName().Version.ToString();

            Version driverVersion;
            Version.TryParse(VelleNix.Communications.CP2102_USB.DriverVersionString, out driverVersion);

            Version dllVersion;
            Version.TryParse(VelleNix.Communications.CP2102_USB.DLLVersionString, out dllVersion);

            // A DLL version above 6.4.2048.0 together with an installed driver counts as a
            // conflict. With DLL 6.4.2049.0 and the driver present, the text is the conflict
            // message; 6.4.2048.0 itself is not greater and falls through to the else branch.
            if (VelleNix.Communications.CP2102_USB.DriverPresent && (dllVersion > new Version("6.4.2048.0")))
            {
                USBDriverVersion = "Conflicting with embedded driver";
            }
            else
            {
                // Without a conflict, this shows the raw driver version string when the driver is
                // present, and otherwise the NotFound resource.
                USBDriverVersion = VelleNix.Communications.CP2102_USB.DriverPresent ? VelleNix.Communications.CP2102_USB.DriverVersionString : LORRIRIA.Properties.Resources.NotFound;             
            }

            USBFileVersion = VelleNix.Communications.CP2102_USB.DLLPresent ? VelleNix.Communications.CP2102_USB.DLLVersionString : LORRIRIA.Properties.Resources.NotFound;
        }

        /// <summary>
        /// These default to false or an empty string, so the Equals checks in the update methods
        /// never see null before a first set.
        /// </summary>
        public static readonly DependencyProperty IsTrialProperty = DependencyProperty.Register("IsTrial", typeof(bool), typeof(IconlessWindow), new UIPropertyMetadata(false));
        public static readonly DependencyProperty RegisteredUserProperty = DependencyProperty.Register("RegisteredUser", typeof(string), typeof(IconlessWindow), new UIPropertyMetadata(string.Empty));
        public static readonly DependencyProperty SoftwareVersionSuffixProperty = DependencyProperty.Register("SoftwareVersionSuffix", typeof(string), typeof(IconlessWindow), new UIPropertyMetadata(string.Empty));

        public string SoftwareVersion
        {
            get;
            private set;
        }

        public string DLLVersion
        {
            get;
            private set;
        }

        public string USBDriverVersion
        {
            get;
            private set;
        }

        public string USBFileVersion
        {
            get;
            private set;
        }

        public bool IsTrial
        {
            get { return (bool)GetValue(IsTrialProperty); }
            set { SetValue(IsTrialProperty, value); }
        }

        public string RegisteredUser
        {
            get { return (string)GetValue(RegisteredUserProperty); }
            set { SetValue(RegisteredUserProperty, value); }
        }

        public string SoftwareVersionSuffix
        {
            get { return (string)GetValue(SoftwareVersionSuffixProperty); }
            set { SetValue(SoftwareVersionSuffixProperty, value); }
        }

        #region Methods

        private void UpdateSoftwareVersion()
        {
            string appendString = string.Empty;

            // The && short-circuits, so Auth.Authorise.IsTrial is only consulted when
            // Secure.IsEnabled is true; otherwise the trial suffix is never shown.
            IsTrial = Secure.IsEnabled && Auth.Authorise.IsTrial(_vid, _pid);

            if (IsTrial)
            {
                appendString += LORRIRIA.Properties.Resources.TrialParentheses;
            }

            // Only update property when it has changed
            if (!SoftwareVersionSuffix.Equals(appendString))
            {
                SoftwareVersionSuffix = appendString;
            }
        }

        /// <summary>
        /// Because of Conditional, calls to UpdateUser are left out unless SECURE is defined where
        /// they are compiled, and then RegisteredUser keeps its empty default.
        /// </summary>
        [System.Diagnostics.Conditional("SECURE")]
        private void UpdateUser()
        {
            string user = Auth.Authorise.GetRegisteredUser(_vid, _pid);

            // Only update property when it has changed
            if (!RegisteredUser.Equals(user))
            {
                RegisteredUser = user;
            }
        }
        #endregion // Methods

        #region Events

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window opened with ShowDialog and returns true to its
            // caller.
            DialogResult = true;
        }

        private void btnViewLegal_Click(object sender, RoutedEventArgs e)
        {
            Window legalWin = new LegalNoticeDialog();
            // Owning the legal window keeps it above this dialog, and ShowDialog blocks until it
            // closes.
            legalWin.Owner = this;
            bool? result = legalWin.ShowDialog();
        }

        private void btnUnlock_Click(object sender, RoutedEventArgs e)
        {
            // Keys are created first so that the trial check and the expired status read the new
            // state. If any of the three calls throws, the rest are skipped and the error surfaces
            // only as a message box.
            try
            {
                Auth.Authorise.CreateKeys(_vid, _pid);
                UpdateSoftwareVersion();
                Secure.RefreshExpiredStatus();
            }
            catch
            {
                MessageBox.Show(LORRIRIA.Properties.Resources.UnableToUnlockSoftwareExtended, LORRIRIA.Properties.Resources.UnableToUnlockSoftware);
            }
        }

        #endregion // Events
    }
}
