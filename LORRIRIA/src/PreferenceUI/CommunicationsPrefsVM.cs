namespace LORRIRIA.PreferenceUI
{
    /// <summary>
    /// Edits the communication settings: the interfaces searched for devices and the wireless
    /// update rate, offline notice and offline timeout. Each setter returns early on an unchanged
    /// value, so loading identical settings raises no notifications.
    /// </summary>
    public class CommunicationsPrefsVM : PrefsVM
    {
        private bool _AllowSerialSearch;
        private bool _AllowUSBSearch;
        private bool _AllowBluetoothSearch;
        private int _WirelessUpdateRatePercentage;
        private bool _WirelessNotifyOnOffline;
        private bool _WirelessOfflineTimeoutEnabled;
        private int _WirelessOfflineTimeoutMinutes;

        public bool AllowSerialSearch
        {
            get { return _AllowSerialSearch; }
            set
            {
                // Reloading an unchanged value returns here, so no binding is told of a change
                // that did not happen.
                if (value == _AllowSerialSearch) { return; }
                _AllowSerialSearch = value;
                // The string must match the property name exactly, or bound controls never
                // refresh.
                OnPropertyChanged("AllowSerialSearch");
            }
        }

        public bool AllowUSBSearch
        {
            get { return _AllowUSBSearch; }
            set
            {
                if (value == _AllowUSBSearch) { return; }
                _AllowUSBSearch = value;
                OnPropertyChanged("AllowUSBSearch");
            }
        }

        public bool AllowBluetoothSearch
        {
            get { return _AllowBluetoothSearch; }
            set
            {
                if (value == _AllowBluetoothSearch) { return; }
                _AllowBluetoothSearch = value;
                OnPropertyChanged("AllowBluetoothSearch");
            }
        }

        public int WirelessUpdateRatePercentage
        {
            get { return _WirelessUpdateRatePercentage; }
            set
            {
                if (value == _WirelessUpdateRatePercentage) { return; }
                _WirelessUpdateRatePercentage = value;
                OnPropertyChanged("WirelessUpdateRatePercentage");
            }
        }

        public bool WirelessNotifyOnOffline
        {
            get { return _WirelessNotifyOnOffline; }
            set
            {
                if (value == _WirelessNotifyOnOffline) { return; }
                _WirelessNotifyOnOffline = value;
                OnPropertyChanged("WirelessNotifyOnOffline");
            }
        }

        public bool WirelessOfflineTimeoutEnabled
        {
            get { return _WirelessOfflineTimeoutEnabled; }
            set
            {
                if (value == _WirelessOfflineTimeoutEnabled) { return; }
                _WirelessOfflineTimeoutEnabled = value;
                OnPropertyChanged("WirelessOfflineTimeoutEnabled");
            }
        }

        public int WirelessOfflineTimeoutMinutes
        {
            get { return _WirelessOfflineTimeoutMinutes; }
            set
            {
                if (value == _WirelessOfflineTimeoutMinutes) { return; }
                _WirelessOfflineTimeoutMinutes = value;
                OnPropertyChanged("WirelessOfflineTimeoutMinutes");
            }
        }

        /// <summary>
        /// MainWindow reads the search settings when it sets the interfaces searched, and follows a
        /// changed update rate (Default_PropertyChanged).
        /// </summary>
        public override void SaveChanges()
        {
            // This only writes the in-memory Settings.Default values. Nothing here calls Save, so
            // they reach disk only if the caller saves the settings.
            var s = LORRIRIA.Properties.Settings.Default;
            s.AllowSerialSearch = AllowSerialSearch;
            s.AllowUSBSearch = AllowUSBSearch;
            s.AllowBluetoothSearch = AllowBluetoothSearch;
            s.WirelessUpdateRatePercentage = WirelessUpdateRatePercentage;
            s.WirelessNotifyOnOffline = WirelessNotifyOnOffline;
            s.WirelessOfflineTimeoutEnabled = WirelessOfflineTimeoutEnabled;
            s.WirelessOfflineTimeoutMinutes = WirelessOfflineTimeoutMinutes;
        }

        /// <summary>
        /// Goes through the property setters, so each value that differs from the current one
        /// raises its own notification and unchanged ones raise none.
        /// </summary>
        public override void LoadSettings()
        {
            var s = LORRIRIA.Properties.Settings.Default;
            AllowSerialSearch = s.AllowSerialSearch;
            AllowUSBSearch = s.AllowUSBSearch;
            AllowBluetoothSearch = s.AllowBluetoothSearch;
            // Percentage and minutes are copied as stored, with no range check or unit conversion
            // here.
            WirelessUpdateRatePercentage = s.WirelessUpdateRatePercentage;
            WirelessNotifyOnOffline = s.WirelessNotifyOnOffline;
            WirelessOfflineTimeoutEnabled = s.WirelessOfflineTimeoutEnabled;
            WirelessOfflineTimeoutMinutes = s.WirelessOfflineTimeoutMinutes;
        }
    }
}
