namespace VelleNix.Communications.Bluetooth
{
    /// <summary>
    /// Represents the method that will handle the BluetoothDataChanged event of a Device object.
    /// </summary>
    /// <param name="args">A BluetoothDataEventArgs that contains the event data.</param>
    internal delegate void BluetoothDataChangedEventHandler(BluetoothDataEventArgs args);
}
