using System;

namespace LORRIRIA.Cloud
{
    /// <summary>
    /// Under [Serializable] serialization the private field names form the stored data, so renaming
    /// them drops saved settings.
    /// </summary>
    [Serializable]
    public sealed class CloudConfiguration
    {
        #region Private Fields

        private bool _useCustomServer;
        private string _username = string.Empty;
        private string _key = string.Empty;
        private string _customServerAndPort = string.Empty;

        /// <summary>
        /// Retries are unlimited unless turned off.
        /// </summary>
        private bool _unlimitedUploadRetries = true;

        #endregion Private Fields

        #region Public Properties

        /// <summary>
        /// If the app is connected to the cloud
        /// </summary>
        public bool IsEnabled
        {
            // Derived only from Key. A null, empty or whitespace key such as "  " means not
            // connected, whatever Username holds.
            get { return !string.IsNullOrWhiteSpace(Key); }
        }

        /// <summary>
        /// Username of the current user
        /// </summary>
        public string Username
        {
            get { return _username; }
            // Setters accept null. The empty-string defaults apply only to new instances.
            set { _username = value; }
        }

        /// <summary>
        /// Key from the key api provided by the cloud
        /// </summary>
        public string Key
        {
            get { return _key; }
            set { _key = value; }
        }

        /// <summary>
        /// If the user has a custom server that they type in
        /// </summary>
        public bool UseCustomServer
        {
            get { return _useCustomServer; }
            set { _useCustomServer = value; }
        }

        /// <summary>
        /// If using a custom server, this is that string
        /// </summary>
        public string CustomServerAndPort
        {
            get { return _customServerAndPort; }
            set { _customServerAndPort = value; }
        }

        /// <summary>
        /// If the program should try to upload while wa iting sleeptime between tries
        /// </summary>
        public bool UnlimitedUploadRetries
        {
            get { return _unlimitedUploadRetries; }
            set { _unlimitedUploadRetries = value; }
        }

        #endregion Public Properties
    }
}
