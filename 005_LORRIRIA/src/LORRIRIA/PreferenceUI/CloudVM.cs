using System;

using LORRIRIA.Cloud;
using LORRIRIA.Helper_Classes;

namespace LORRIRIA.PreferenceUI
{
    /// <summary>
    /// The cloud tab of the settings dialog: the cloud account name and the server the cloud
    /// client talks to. The log-in key is left as it is stored.
    /// </summary>
    public class CloudVM : ViewModelViewServiceBase, IDisposable
    {
        public CloudVM(ViewService viewService, ILogin login)
            : base(viewService)
        {
            _login = login;
        }

        #region Variables
        private readonly ILogin _login;
        private string _username;
        private bool _useCustomServer;
        private string _customServerAndPort;
        private bool _unlimitedUploadRetries;
        #endregion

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
        /// Clears the password typed into the view, so it does not outlive the dialog.
        /// </summary>
        public void Dispose()
        {
            _login.ClearPassword();
        }
        #endregion
    }
}
