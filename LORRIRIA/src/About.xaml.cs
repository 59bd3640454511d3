using Auth;
using ObdaLio;
using LORRIRIA.Security;
using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace LORRIRIA
{
    /// <summary>
    /// Interaction logic for About.xaml
    /// </summary>
    public partial class AboutDialog : IconlessWindow
    {
        public AboutDialog()
        {
            this.InitializeComponent();

            _vid = PrivateLabel.PrivateLabel.LabelingInformation.VID;
            _pid = PrivateLabel.PrivateLabel.LabelingInformation.PID;

            this.SoftwareVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            
            UpdateSoftwareVersion();
#if SECURE
            UpdateUser();
#endif

            this.DLLVersion = AssemblyName.GetAssemblyName("DeviceComm.dll").Version.ToString();

            System.Version driverVersion;
            System.Version.TryParse(VelleNix.Communications.CP2102_USB.DriverVersionString, out driverVersion);
            System.Version DLLVersion;
            System.Version.TryParse(VelleNix.Communications.CP2102_USB.DLLVersionString, out DLLVersion);

            this.USBDriverVersion = VelleNix.Communications.CP2102_USB.DriverPresent
                                        ? (DLLVersion > new System.Version("5.1.7.9")
                                            ? "Not Required"
                                            : VelleNix.Communications.CP2102_USB.DriverVersionString)
                                        : Properties.Resources.NotFound;
            this.USBFileVersion = VelleNix.Communications.CP2102_USB.DLLPresent ? VelleNix.Communications.CP2102_USB.DLLVersionString : Properties.Resources.NotFound;
        }

        #region Properties and Fields

        public static readonly DependencyProperty IsTrialProperty = DependencyProperty.Register("IsTrial", typeof(bool), typeof(IconlessWindow), new UIPropertyMetadata(false));

        public static readonly DependencyProperty RegisteredUserProperty = DependencyProperty.Register("RegisteredUser", typeof(string), typeof(IconlessWindow), new UIPropertyMetadata(string.Empty));

        public static readonly DependencyProperty SoftwareVersionSuffixProperty = DependencyProperty.Register("SoftwareVersionSuffix", typeof(string), typeof(IconlessWindow), new UIPropertyMetadata(string.Empty));
        /// <summary>
        /// Gets/sets the SoftwareVersion
        /// </summary>
        public string SoftwareVersion { get; private set; }

        /// <summary>
        /// Gets/sets the DLLVersion
        /// </summary>
        public string DLLVersion { get; private set; }

        public string USBDriverVersion { get; private set; }
        public string USBFileVersion {get; private set;}

        private string _vid;
        private string _pid;

        public bool IsTrial
        {
            get
            {
                return (bool)GetValue(IsTrialProperty);
            }
            set
            {
                SetValue(IsTrialProperty, value);
            }
        }

        public string RegisteredUser
        {
            get
            {
                return (string)GetValue(RegisteredUserProperty);
            }
            set
            {
                SetValue(RegisteredUserProperty, value);
            }
        }

        public string SoftwareVersionSuffix
        {
            get
            {
                return (string)GetValue(SoftwareVersionSuffixProperty);
            }
            set
            {
                SetValue(SoftwareVersionSuffixProperty, value);
            }
        }

        #endregion Properties and Fields

        #region Methods

        private void UpdateSoftwareVersion()
        {
            string suffix = string.Empty;
            IsTrial = Security.Secure.IsEnabled && Authorise.IsTrial(_vid, _pid);

            if(IsTrial)
            {
                suffix += Properties.Resources.TrialParentheses;
            }
            
            if(!SoftwareVersionSuffix.Equals(suffix))
            {
                SoftwareVersionSuffix = suffix;
            }
        }

        [Conditional("SECURE")]
        private void UpdateUser()
        {
            string registeredUser = Auth.Authorise.GetRegisteredUser(_vid,_pid);

            if (!RegisteredUser.Equals(registeredUser))
            {
                RegisteredUser = registeredUser;
            }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void btnViewLegal_Click(object sender, RoutedEventArgs e)
        {
            Window dlg = new LegalNoticeDialog() { Owner = this };
            dlg.ShowDialog();
        }

        private void btnUnlock_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                
                string vid = _vid;
                string pid = _pid;

                Auth.Authorise.CreateKeys(vid, pid);

                Security.Secure.RefreshExpiredStatus();
                
                this.UpdateSoftwareVersion();

#if SECURE
                UpdateUser();
#endif
            }

            catch (Exception ex)
            {
                MessageBox.Show(Properties.Resources.UnableToUnlockSoftwareExtended, Properties.Resources.UnableToUnlockSoftware);
            }
        }

        #endregion Methods
    }
}
