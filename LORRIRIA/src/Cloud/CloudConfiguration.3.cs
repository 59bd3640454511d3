namespace LORRIRIA.Cloud
{
    using System;

    /// <summary>
    /// Serializable so saved settings keep every private field, including the key.
    /// </summary>
    [Serializable]
    public sealed class CloudConfiguration
    {
        /// <summary>The use custom server.</summary>
        private bool _useCustomServer;

        /// <summary>The _username.</summary>
        private string _username = string.Empty;

        /// <summary>The _key.</summary>
        private string _key = string.Empty;

        /// <summary>The _custom server and port.</summary>
        private string _customServerAndPort = string.Empty;

        /// <summary>
        /// Retries default to unlimited until turned off.
        /// </summary>
        private bool _unlimitedUploadRetries = true;

        /// <summary>Gets a value indicating whether is enabled.</summary>
        public bool IsEnabled => !string.IsNullOrWhiteSpace( this.Key );

        /// <summary>Gets or sets the username.</summary>
        public string Username
        {
            get { return _username; }
            set { _username = value; }
        }

        /// <summary>Gets or sets the key.</summary>
        public string Key
        {
            get { return this._key; }
            set { _key = value; }
        }

        /// <summary>Gets or sets the use custom server.</summary>
        public bool UseCustomServer
        {
            get { return _useCustomServer; }
            set { _useCustomServer = value; }
        }

        /// <summary>Gets or sets the custom server and port.</summary>
        public string CustomServerAndPort
        {
            get { return this._customServerAndPort; }
            set { this._customServerAndPort = value; }
        }

        /// <summary>
        /// Defaults to true, so uploads keep retrying unless this is cleared.
        /// </summary>
        public bool UnlimitedUploadRetries
        {
            get { return _unlimitedUploadRetries; }
            set { _unlimitedUploadRetries = value; }
        }
    }
}
