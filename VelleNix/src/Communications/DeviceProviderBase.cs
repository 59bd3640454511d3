using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace VelleNix.Communications
{
    /// <summary>
    /// Base of every provider that finds loggers on one port (a serial or USB link, a MiWi
    /// network, Bluetooth) and keeps the loggers attached to it.
    /// </summary>
    internal abstract class DeviceProviderBase : ICOMStreamProvider, IDisposable
    {
        protected CommStream _stream;

        /// <summary>
        /// Attached loggers by serial number.
        /// </summary>
        protected readonly Dictionary<string, Device> _attachedDevices = new Dictionary<string, Device>();

        private bool _enabled;

        protected DeviceProviderBase(CommStream stream)
        {
            _stream = stream;
        }

        /// <summary>
        /// Raised when a logger is found on this provider.
        /// </summary>
        internal event LoggerConnectionChangedEventHandler LoggerAttached;

        /// <summary>
        /// Raised when a logger of this provider is gone.
        /// </summary>
        internal event LoggerConnectionChangedEventHandler LoggerRemoved;

        /// <summary>
        /// Raised when the provider meets an error it cannot hand to a caller.
        /// </summary>
        internal event IDeviceProviderExceptionEventHandler ExceptionThrown;

        public virtual string Type => Stream?.CommType;

        public CommStream Stream
        {
            get { return _stream; }
            set { _stream = value; }
        }

        internal string Name => Stream?.Name;

        internal string HardwareName => Stream?.HardwareName;

        /// <summary>
        /// Whether the provider looks for loggers.
        /// </summary>
        internal virtual bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        internal ReadOnlyCollection<Device> AttachedDevices
        {
            get
            {
                lock (_attachedDevices)
                {
                    return _attachedDevices.Values.ToList().AsReadOnly();
                }
            }
        }

        /// <summary>
        /// A logger tells its provider it is gone.
        /// </summary>
        public void DeviceSignalExit(Device device)
        {
            OnLoggerRemoved(device);
        }

        protected virtual void OnLoggerAttached(Device device)
        {
            LoggerAttached?.Invoke(device);
            Device.OnLoggerAttached(device);
        }

        /// <summary>
        /// Forgets the logger, tells the listeners and disposes it.
        /// </summary>
        protected virtual void OnLoggerRemoved(Device device)
        {
            lock (_attachedDevices)
            {
                // Found by the device, not its serial number: a serial number write changes the
                // serial the logger was kept under.
                foreach (string key in _attachedDevices.Where(entry => entry.Value == device).Select(entry => entry.Key).ToList())
                {
                    _attachedDevices.Remove(key);
                }
            }
            LoggerRemoved?.Invoke(device);
            Device.OnLoggerRemoved(device);
            Dispose(device);
        }

        protected void OnExceptionThrown(Exception e)
        {
            ExceptionThrown?.Invoke(e, this);
        }

        protected virtual void Dispose(Device device)
        {
            device.Dispose();
        }

        public virtual void Dispose()
        {
            foreach (Device device in AttachedDevices)
            {
                OnLoggerRemoved(device);
            }
            _stream?.Dispose();
        }
    }
}
