using PRIRONOR.Cloud.Common.Servers;
using PRIRONOR.Cloud.DB.API;
using LORRIRIA.PrivateLabel;
using LORRIRIA.Security;

namespace LORRIRIA.Cloud
{
    public static class CloudManager
    {
        private static MT4Api _manager;
        private static Environment _defaultServer;

        /// <summary>
        /// One client is built per process against Production; later server changes reuse this same
        /// instance.
        /// </summary>
        static CloudManager()
        {
            _defaultServer = Environment.Production;
            _manager = new MT4Api(_defaultServer, typeof(CloudManager).Assembly.GetName().Version, PrivateLabel.PrivateLabel.LabelingInformation.CompanyCode, LORRIRIA.Security.Secure.IsEnabled);
        }
        public static MT4Api Manager
        {
            get
            {
                return _manager;
            }
        }
        /// <summary>
        /// Updates the servers based upon custom preferences:, Should be called anytime preferences change and at app launch to ensure all settings are applied.
        /// </summary>
        public static void UpdateServerConfig()
        {
            // Logging out first keeps a session from the old server from staying active after the
            // server changes.
            _manager.Logout();
            if(Preferences.CloudConfiguration.UseCustomServer)
            {
                _manager.SetServer(Preferences.CloudConfiguration.CustomServerAndPort);
            }
            else
            {
                _manager.SetServer(_defaultServer);
            }            
        }

        /// <summary>
        /// Preps the configuration object for the login screen with the option to clear the username. Manually call Preferences.Save to flush this change to disk.
        /// </summary>
        /// <param name="clearUsername">Defaults to true, passing true clears the username which might be situationally necessary. Defaults to true</param>
        public static void ClearConfiguration(bool clearUsername = true)
        {
            CloudConfiguration config = Preferences.CloudConfiguration;
            if(clearUsername)
            {
                config.Username = string.Empty;
            }
            // The key is always cleared, so the next login needs credentials again; only the
            // username is optional.
            config.Key = string.Empty;
            // Reassignment goes through the setter so the change reaches Preferences even when
            // CloudConfiguration returns a copy; nothing reaches disk until Preferences.Save is
            // called.
            Preferences.CloudConfiguration = config;
        }
    }
}
