/*
 * Serializable holder for cloud upload settings: an account username and key, an optional custom
 * server address, and whether upload retries are unlimited. Whether cloud use is enabled is not
 * stored but derived from the key each time it is read.
 */
using System;

namespace LORRIRIA.Cloud
{
    [Serializable]
    public sealed class CloudConfiguration
    {
        public CloudConfiguration()
        {
        }

        public bool IsEnabled
        {
            get
            {
                // A null, empty or whitespace-only key makes this false, so setting Key is what
                // turns cloud use on or off.
                return !string.IsNullOrWhiteSpace(Key);
            }
        }

        public string Username
        {
            get { return _username; }
            set { _username = value; }
        }
        private string _username = string.Empty;

        public string Key
        {
            get { return _key; }
            set { _key = value; }
        }
        private string _key = string.Empty;

        public bool UseCustomServer
        {
            get { return _useCustomServer; }
            set { _useCustomServer = value; }
        }
        private bool _useCustomServer;

        public string CustomServerAndPort
        {
            get { return _customServerAndPort; }
            set { _customServerAndPort = value; }
        }
        private string _customServerAndPort = string.Empty;

        public bool UnlimitedUploadRetries
        {
            get { return _unlimitedUploadRetries; }
            set { _unlimitedUploadRetries = value; }
        }
        /// <summary>
        /// Defaults to true, so a newly built configuration allows unlimited retries until it is
        /// set otherwise.
        /// </summary>
        private bool _unlimitedUploadRetries = true;
    }
}
