namespace VelleNix.Communications.Bluetooth
{
    /// <summary>
    /// Class to support ability to store a queue of items as the scan event reads them in
    /// </summary>
    internal struct AdvertisementQueueItem
    {

        private readonly string _deviceId;
        private readonly string _deviceName;
        private readonly byte[] _advertisementData;
        private readonly short _rssi;

        /// <summary>
        /// Snapshot of one advertisement, taken on the scan event so the monitor timer can handle
        /// it later. The byte array reference is stored as given.
        /// </summary>
        internal AdvertisementQueueItem(string deviceId, string deviceName, byte[] advertisementData, short rssi)
        {
            _deviceId = deviceId;
            _deviceName = deviceName;
            _advertisementData = advertisementData;
            _rssi = rssi;
        }


        internal string DeviceId => _deviceId;

        internal string DeviceName => _deviceName;

        internal byte[] AdvertisementData => _advertisementData;

        internal short Rssi => _rssi;
    }
}
