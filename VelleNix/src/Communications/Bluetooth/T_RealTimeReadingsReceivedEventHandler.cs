namespace VelleNix.Communications.Bluetooth
{
    /// <summary>
    /// Represents the method that will handle the BluetoothRealTimeReadingsReceived event of a Device object.
    /// </summary>
    /// <param name="args">A BluetoothRealTimeReadingEventArgs that contains the event data.</param>
    internal delegate void BluetoothRealTimeReadingsReceivedEventHandler(BluetoothRealTimeReadingEventArgs args);
}
