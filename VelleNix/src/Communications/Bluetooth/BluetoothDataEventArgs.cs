/*
 * Event data carrying one byte array, which is stored and returned as passed in, without copying.
 */
using System;

namespace VelleNix.Communications.Bluetooth
{
    /// <summary>
    /// Provides data for bluetooth events.
    /// </summary>
    internal class BluetoothDataEventArgs : EventArgs
    {
        private readonly byte[] _data;

        internal BluetoothDataEventArgs(byte[] data)
        {
            _data = data;
        }

        internal byte[] Data => _data;
    }
}
