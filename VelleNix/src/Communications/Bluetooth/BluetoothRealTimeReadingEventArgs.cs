namespace VelleNix.Communications.Bluetooth
{
    /// <summary>
    /// Provides data for realtimereading events
    /// </summary>
    internal class BluetoothRealTimeReadingEventArgs :
        BluetoothDataEventArgs
    {
        /// <summary>
        /// The data goes to the base unchanged. Both properties start false and null until a
        /// handler sets them.
        /// </summary>
        internal BluetoothRealTimeReadingEventArgs(byte[] data) : base(data)
        {
        }

        /// <summary>
        /// obtains whether or not to acknowledge the readings data reception
        /// </summary>
        internal bool AcknowledgeReadingsReceived { get; set; }

        /// <summary>
        /// obtains the response data associated with this realtimereading
        /// </summary>
        internal byte[] ResponseData { get; set; }
    }
}
