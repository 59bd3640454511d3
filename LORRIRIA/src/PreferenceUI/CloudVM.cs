using System;

using ObdaLio.Helpers;
using PRIRONOR.Cloud.Common;
using LORRIRIA.Cloud;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Properties;

namespace LORRIRIA.PreferenceUI
{
    /// <summary>
    /// The cloud tab of the settings dialog: the cloud account name and the server the cloud
    /// client talks to, the log-in (which stores the key the start signs in with) and the sign-up page.
    /// </summary>
    public class CloudVM : ViewModelViewServiceBase, IDisposable
    {
        public CloudVM(ViewService viewService, ILogin login)
            : base(viewService)
        {
            _login = login;
            _logInCommand = new RelayCommand(_ => LogIn());
            _createAccountCommand = new RelayCommand(_ => Helpers.OpenBrowser(PrivateLabel.PrivateLabel.LabelingInformation.CloudInfo.SignupUrl));
        }

        #region Variables
        private readonly ILogin _login;
        private string _username;
        private bool _useCustomServer;
        private string _customServerAndPort;
        private bool _unlimitedUploadRetries;
        private readonly RelayCommand _logInCommand;
        private readonly RelayCommand _createAccountCommand;
        #endregion

        public string Username
        {
            get { return _username; }
            set { _username = value; }
        }
        public RelayCommand LogInCommand { get { return _logInCommand; } }
        public RelayCommand CreateAccountCommand { get { return _createAccountCommand; } }

        #region Public Methods
        /// <summary>
        /// Loads the cloud settings from the application preferences.
        /// </summary>
        public void LoadSettings()
        {
            var config = Preferences.CloudConfiguration;
            _username = config.Username;
            _useCustomServer = config.UseCustomServer;
            _customServerAndPort = config.CustomServerAndPort;
            _unlimitedUploadRetries = config.UnlimitedUploadRetries;
        }

        /// <summary>
        /// Saves the cloud settings. A change of server logs the client out and points it at the
        /// new server.
        /// </summary>
        public void SaveChanges()
        {
            var config = Preferences.CloudConfiguration;
            // Compared before the stored values are overwritten.
            var serverChanged = config.UseCustomServer != _useCustomServer || config.CustomServerAndPort != _customServerAndPort;
            config.Username = _username;
            config.UseCustomServer = _useCustomServer;
            config.CustomServerAndPort = _customServerAndPort;
            config.UnlimitedUploadRetries = _unlimitedUploadRetries;
            // Assigned back so the setter writes the configuration file.
            Preferences.CloudConfiguration = config;

            if (serverChanged)
            {
                CloudManager.UpdateServerConfig();
            }
        }

        /// <summary>
        /// Saves the tab, points the client at its server and signs in with the name and password;
        /// on success the key the start signs in with is stored.
        /// </summary>
        private void LogIn()
        {
            SaveChanges();
            CloudManager.UpdateServerConfig();
            var result = CloudManager.Manager.Login(_username, _login.GetPassword());
            if (!result.IsSuccess())
            {
                ViewService.ShowMessage(CloudRes.CannotConnect.AddCloudResultCode(result), CloudRes.LoginRequired);
                return;
            }
            var config = Preferences.CloudConfiguration;
            config.Key = _username;
            Preferences.CloudConfiguration = config;
        }

        /// <summary>
        /// Clears the password typed into the view, so it does not outlive the dialog.
        /// </summary>
        public void Dispose()
        {
            _login.ClearPassword();
        }
        #endregion
    }
}
