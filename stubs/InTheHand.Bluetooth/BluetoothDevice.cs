// Stand-in for InTheHand.Bluetooth.BluetoothDevice, RemoteGattServer, GattService and GattCharacteristic.
// Holds the services a test gives it; writes are kept, and a test raises notifications with Notify.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace InTheHand.Bluetooth
{
    public sealed class BluetoothDevice : IDisposable
    {
        public BluetoothDevice(string id, string name, bool isPaired)
        {
            Id = id ?? throw new ArgumentNullException(nameof(id));
            Name = name;
            IsPaired = isPaired;
            Gatt = new RemoteGattServer(this);
        }

        public string Id { get; }

        public string Name { get; }

        public bool IsPaired { get; set; }

        public RemoteGattServer Gatt { get; }

        public event EventHandler GattServerDisconnected;

        /// <summary>Only devices handed to Bluetooth.ReceiveAdvertisement are found; otherwise null.</summary>
        public static Task<BluetoothDevice> FromIdAsync(string id)
        {
            return Task.FromResult(Bluetooth.Find(id));
        }

        internal void OnGattServerDisconnected()
        {
            GattServerDisconnected?.Invoke(this, EventArgs.Empty);
        }

        public void Dispose()
        {
            Gatt.Disconnect();
        }
    }

    public sealed class RemoteGattServer
    {
        private readonly ConcurrentDictionary<Guid, GattService> _services = new ConcurrentDictionary<Guid, GattService>();

        internal RemoteGattServer(BluetoothDevice device)
        {
            Device = device;
        }

        public BluetoothDevice Device { get; }

        public bool IsConnected { get; private set; }

        /// <summary>23 is the Bluetooth LE default ATT MTU.</summary>
        public int Mtu { get; set; } = 23;

        public Task ConnectAsync()
        {
            IsConnected = true;
            return Task.CompletedTask;
        }

        public void Disconnect()
        {
            if (IsConnected)
            {
                IsConnected = false;
                Device.OnGattServerDisconnected();
            }
        }

        /// <summary>Gives the device a service (for a test standing in for the remote device).</summary>
        public GattService AddService(Guid uuid)
        {
            return _services.GetOrAdd(uuid, u => new GattService(Device, u));
        }

        public Task<GattService> GetPrimaryServiceAsync(Guid service)
        {
            if (!IsConnected)
            {
                return Task.FromResult<GattService>(null);
            }
            _services.TryGetValue(service, out var found);
            return Task.FromResult(found);
        }
    }

    public sealed class GattService
    {
        private readonly ConcurrentDictionary<Guid, GattCharacteristic> _characteristics = new ConcurrentDictionary<Guid, GattCharacteristic>();

        internal GattService(BluetoothDevice device, Guid uuid)
        {
            Device = device;
            Uuid = uuid;
        }

        public BluetoothDevice Device { get; }

        public Guid Uuid { get; }

        public GattCharacteristic AddCharacteristic(Guid uuid)
        {
            return _characteristics.GetOrAdd(uuid, u => new GattCharacteristic(this, u));
        }

        public Task<GattCharacteristic> GetCharacteristicAsync(Guid characteristic)
        {
            _characteristics.TryGetValue(characteristic, out var found);
            return Task.FromResult(found);
        }
    }

    public sealed class GattCharacteristic
    {
        private readonly List<byte[]> _written = new List<byte[]>();

        internal GattCharacteristic(GattService service, Guid uuid)
        {
            Service = service;
            Uuid = uuid;
        }

        public GattService Service { get; }

        public Guid Uuid { get; }

        public bool Notifying { get; private set; }

        public event EventHandler<GattCharacteristicValueChangedEventArgs> CharacteristicValueChanged;

        public Task StartNotificationsAsync()
        {
            if (!Service.Device.Gatt.IsConnected)
            {
                throw new InvalidOperationException("The device is not connected.");
            }
            Notifying = true;
            return Task.CompletedTask;
        }

        public Task StopNotificationsAsync()
        {
            Notifying = false;
            return Task.CompletedTask;
        }

        public Task WriteValueWithoutResponseAsync(byte[] value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }
            if (!Service.Device.Gatt.IsConnected)
            {
                throw new InvalidOperationException("The device is not connected.");
            }
            lock (_written)
            {
                _written.Add((byte[])value.Clone());
            }
            return Task.CompletedTask;
        }

        /// <summary>The values written so far, oldest first (for a test standing in for the remote device).</summary>
        public IList<byte[]> TakeWritten()
        {
            lock (_written)
            {
                var result = _written.ToArray();
                _written.Clear();
                return result;
            }
        }

        /// <summary>Raises a notification as the remote device would, when notifications are on.</summary>
        public void Notify(byte[] value)
        {
            if (Notifying)
            {
                CharacteristicValueChanged?.Invoke(this, new GattCharacteristicValueChangedEventArgs(value, null));
            }
        }
    }

    public sealed class GattCharacteristicValueChangedEventArgs : EventArgs
    {
        public GattCharacteristicValueChangedEventArgs(byte[] value, Exception error)
        {
            Value = value;
            Error = error;
        }

        public byte[] Value { get; }

        public Exception Error { get; }
    }
}
