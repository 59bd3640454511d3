/*
 * Holds one process-wide cloud API client. The static constructor creates it against a default
 * server, passing the assembly version, the label's company code and the security flag. Helpers
 * point it at a custom or default server and clear the stored credentials.
 */
using PRIRONOR.Cloud.Common.Servers;
using PRIRONOR.Cloud.DB.API;
using System.Reflection;

namespace LORRIRIA.Cloud
{
    public static class CloudManager
    {
        private static readonly MT4Api _manager;
        private static readonly Environment _defaultServer;

        static CloudManager()
        {
            _defaultServer = Environment.MT5;
            _manager = new MT4Api(_defaultServer, Assembly.GetExecutingAssembly().GetName().Version, LORRIRIA.PrivateLabel.PrivateLabel.LabelingInformation.CompanyCode, LORRIRIA.Security.Secure.IsEnabled);
        }

        public static MT4Api Manager { get { return _manager; } }

        public static void UpdateServerConfig()
        {
            // Ends the current session before the server changes.
            _manager.Logout();
            if (Preferences.CloudConfiguration.UseCustomServer)
                _manager.SetServer(Preferences.CloudConfiguration.CustomServerAndPort);
            else
                _manager.SetServer(_defaultServer);
        }

        /// <summary>
        /// Key is cleared in every case; Username only when clearUsername is true, the default.
        /// </summary>
        public static void ClearConfiguration(bool clearUsername = true)
        {
            var config = Preferences.CloudConfiguration;
            if (clearUsername)
                config.Username = string.Empty;
            config.Key = string.Empty;
            // Assigned back through the Preferences setter so the cleared values are stored.
            Preferences.CloudConfiguration = config;
        }
    }
}
