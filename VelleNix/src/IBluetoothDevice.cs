namespace VelleNix
{
    /// <summary>
    /// A device reached over Bluetooth.
    /// </summary>
    internal interface IBluetoothDevice
    {
        /// <summary>
        /// Gets or sets the Bluetooth identifier of the device.
        /// </summary>
        string BluetoothId { get; set; }

        /// <summary>
        /// Restarts the timer that watches for contact with the device.
        /// </summary>
        void ResetContactTimer();

        /// <summary>
        /// Signals that the device has disconnected.
        /// </summary>
        void SignalDisconnect();
    }
}
