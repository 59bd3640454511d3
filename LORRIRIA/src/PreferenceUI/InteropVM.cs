/*
 * Edits the interop service preferences. LoadSettings copies them from Properties.Settings.Default
 * into change-notifying properties, and SaveChanges writes them back, passing Key through Encrypt
 * on save and Decrypt on load. Setting ServiceName, HTTPPort or UseHTTPS recomputes the derived
 * HTTPAddress and NamedPipeAddress. Each setter returns early on an unchanged value, which
 * suppresses both the notification and that recomputation.
 */
using System;
using System.ServiceModel;
using LORRIRIA;
using ObdaLio;
using MTCommon;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Properties;


namespace LORRIRIA.PreferenceUI
{
    public class InteropVM : PrefsVM
    {
        private string _ServiceName;
        private string _UserName;
        private int _HTTPPort;
        private bool _UseHTTPS;
        private bool _EnableHTTP;
        private bool _EnableNamedPipes;
        private bool _EnableMaster;
        private string _Key;

        /// <summary>
        /// Derived values written by UpdateHTTPAddress and UpdateNamedPipeAddress. They stay null
        /// until one of their inputs changes from its default.
        /// </summary>
        private string _HTTPAddress;
        private string _NamedPipeAddress;

        public string ServiceName
        {
            get { return _ServiceName; }
            set
            {
                if (value == _ServiceName) { return; }
                _ServiceName = value;
                OnPropertyChanged("ServiceName");
                // ServiceName appears in both addresses, so both are rebuilt here, whereas
                // HTTPPort and UseHTTPS only affect the HTTP one.
                UpdateNamedPipeAddress();
                UpdateHTTPAddress();
            }
        }

        public string UserName
        {
            get { return _UserName; }
            set
            {
                if (value == _UserName) { return; }
                _UserName = value;
                OnPropertyChanged("UserName");
            }
        }

        public int HTTPPort
        {
            get { return _HTTPPort; }
            set 
            {
                if (value == _HTTPPort) { return; }
                _HTTPPort = value; 
                OnPropertyChanged("HTTPPort");
                UpdateHTTPAddress();
            }
        }

        public bool UseHTTPS
        {
            get { return _UseHTTPS; }
            set 
            {
                if (value == _UseHTTPS) { return; }
                _UseHTTPS = value;
                OnPropertyChanged("UseHTTPS");
                UpdateHTTPAddress();
            }
        }

        public bool EnableHTTP
        {
            get { return _EnableHTTP; }
            set
            {
                if (value == _EnableHTTP) { return; }
                _EnableHTTP = value;
                OnPropertyChanged("EnableHTTP");
            }
        }

        public bool EnableNamedPipes
        {
            get { return _EnableNamedPipes; }
            set
            {
                if (value == _EnableNamedPipes) { return; }
                _EnableNamedPipes = value;
                OnPropertyChanged("EnableNamedPipes");
            }
        }

        public bool EnableMaster
        {
            get { return _EnableMaster; }
            set 
            {
                if (value == _EnableMaster) { return; }
                _EnableMaster = value;
                OnPropertyChanged("EnableMaster");
            }
        }

        public string Key
        {
            get { return _Key; }
            set 
            {
                if (value == _Key) { return; }
                _Key = value;
                OnPropertyChanged("Key");
            }
        }

        private void UpdateHTTPAddress()
        {
            HTTPAddress = string.Format("http{0}://localhost:{1}/{2}", 
                UseHTTPS ? "s" : string.Empty, 
                HTTPPort, 
                ServiceName);
        }

        private void UpdateNamedPipeAddress()
        {
            NamedPipeAddress = string.Format("net.pipe://localhost/{0}", ServiceName);
        }

        public string HTTPAddress
        {
            get { return _HTTPAddress; }
            // The setter is public, but any later change of ServiceName, HTTPPort or UseHTTPS
            // overwrites a value set here.
            set 
            { 
                if(value == _HTTPAddress){return;} 
                _HTTPAddress = value;
                OnPropertyChanged("HTTPAddress");
            }
        }

        public string NamedPipeAddress
        {
            get { return _NamedPipeAddress; }
            set
            { 
                if(value == _NamedPipeAddress){return;} 
                _NamedPipeAddress = value;
                OnPropertyChanged("NamedPipeAddress");
            }
        }

        public override void SaveChanges()
        {
            var s = Properties.Settings.Default;
            s.InteropServiceName = ServiceName;
            s.InteropUserName = UserName;
            s.InteropHTTPPort = HTTPPort;
            s.InteropUseHTTPS = UseHTTPS;
            s.InteropEnableHTTP = EnableHTTP;
            s.InteropEnableNamedPipes = EnableNamedPipes;
            s.InteropEnableMaster = EnableMaster;
            // Key is the one value transformed before storage. InteropPassword holds the Encrypt
            // result, which LoadSettings reverses with Decrypt.
            s.InteropPassword = Key.Encrypt();
        }

        public override void LoadSettings()
        {
            var s = Properties.Settings.Default;

            // ServiceName is loaded before HTTPPort and UseHTTPS, so the HTTP address it triggers
            // can use the old port and scheme. The following setters rebuild it when those values
            // change.
            ServiceName = s.InteropServiceName;
            UserName = s.InteropUserName;
            HTTPPort = s.InteropHTTPPort;
            UseHTTPS = s.InteropUseHTTPS;
            EnableHTTP = s.InteropEnableHTTP;
            EnableNamedPipes = s.InteropEnableNamedPipes;
            EnableMaster = s.InteropEnableMaster;
            
            // A stored password that fails to decrypt does not abort loading. An exception that
            // IsCriticalException flags is rethrown, and any other one leaves Key empty.
            try
            {
                Key = s.InteropPassword.Decrypt();
            }
            catch(Exception ex)
            {
                if(VelleNix.Utils.IsCriticalException(ex)) { throw; }
                Key = string.Empty;
            }
        }
    }   
}
