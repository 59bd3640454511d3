// Stand-in for InTheHand.Bluetooth (32feet.NET Bluetooth LE), which no registry here serves.
// A Bluetooth radio is part of the host, so this finds no device: a scan raises AdvertisementReceived
// only for devices a test hands it through Bluetooth.ReceiveAdvertisement.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace InTheHand.Bluetooth
{
    public static class Bluetooth
    {
        private static readonly ConcurrentDictionary<string, BluetoothDevice> _knownDevices = new ConcurrentDictionary<string, BluetoothDevice>();
        private static readonly List<BluetoothLEScan> _scans = new List<BluetoothLEScan>();

        public static event EventHandler<BluetoothAdvertisingEvent> AdvertisementReceived;

        public static Task<BluetoothLEScan> RequestLEScanAsync(BluetoothLEScanOptions options = null)
        {
            var scan = new BluetoothLEScan(options ?? new BluetoothLEScanOptions());
            lock (_scans)
            {
                _scans.Add(scan);
            }
            return Task.FromResult(scan);
        }

        /// <summary>
        /// Hands the stand-in a device as though its advertisement had been heard. The device becomes
        /// known to BluetoothDevice.FromIdAsync, and AdvertisementReceived is raised while a scan is active.
        /// </summary>
        public static void ReceiveAdvertisement(BluetoothDevice device, short rssi, IReadOnlyDictionary<ushort, byte[]> manufacturerData)
        {
            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }
            _knownDevices[device.Id] = device;
            bool scanning;
            lock (_scans)
            {
                scanning = _scans.Exists(s => s.Active);
            }
            if (scanning)
            {
                AdvertisementReceived?.Invoke(null, new BluetoothAdvertisingEvent(device, rssi, manufacturerData));
            }
        }

        internal static BluetoothDevice Find(string id)
        {
            if (id == null)
            {
                return null;
            }
            _knownDevices.TryGetValue(id, out var device);
            return device;
        }
    }

    public enum BluetoothLEScanMode
    {
        Balanced,
        LowLatency,
        LowPower,
    }

    public sealed class BluetoothLEScanOptions
    {
        public BluetoothLEScanMode ScanMode { get; set; } = BluetoothLEScanMode.Balanced;
    }

    public sealed class BluetoothLEScan
    {
        internal BluetoothLEScan(BluetoothLEScanOptions options)
        {
            ScanMode = options.ScanMode;
            Active = true;
        }

        public BluetoothLEScanMode ScanMode { get; }

        public bool Active { get; private set; }

        public void Start()
        {
            Active = true;
        }

        public void Stop()
        {
            Active = false;
        }
    }

    public sealed class BluetoothAdvertisingEvent : EventArgs
    {
        public BluetoothAdvertisingEvent(BluetoothDevice device, short rssi, IReadOnlyDictionary<ushort, byte[]> manufacturerData)
        {
            Device = device;
            Rssi = rssi;
            ManufacturerData = manufacturerData ?? new Dictionary<ushort, byte[]>();
        }

        public BluetoothDevice Device { get; }

        public short Rssi { get; }

        public IReadOnlyDictionary<ushort, byte[]> ManufacturerData { get; }
    }
}
