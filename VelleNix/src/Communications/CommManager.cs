using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using VelleNix.Communications.Bluetooth;

namespace VelleNix.Communications
{
    /// <summary>
    /// Looks for the interfaces (USB cables and docking stations, USB HID bridges, RFC1000 radios,
    /// Bluetooth) of the kinds enabled, and keeps one device provider for each interface attached.
    /// Providers are added and removed as interfaces come and go; the program hears of it through
    /// <see cref="InterfaceAttached"/> and <see cref="InterfaceRemoved"/>, raised on the thread that
    /// started the search.
    /// </summary>
    internal static class CommManager
    {
        /// <summary>
        /// Time between two looks for interfaces, in milliseconds.
        /// </summary>
        private const int SearchInterval = 2000;

        private const string BluetoothKey = "BT";

        private const string COMKey = "COM:";

        private static readonly object _sync = new object();
        private static readonly Dictionary<string, DeviceProviderBase> _providers = new Dictionary<string, DeviceProviderBase>();
        private static Timer _searchTimer;
        private static SearchInterfaces _enabledInterfaces;
        private static int _searching;

        internal static event DeviceProviderChangedDelegate InterfaceAttached;

        internal static event DeviceProviderChangedDelegate InterfaceRemoved;

        internal static event IDeviceProviderExceptionEventHandler ExceptionThrown;

        /// <summary>
        /// Context of the thread that started the search; events and lists bound to the program
        /// are raised on it.
        /// </summary>
        internal static SynchronizationContext SyncToken { get; private set; }

        /// <summary>
        /// Kinds of interface searched for. Providers of kinds turned off are removed at once.
        /// </summary>
        internal static SearchInterfaces EnabledInterfaces
        {
            get { return _enabledInterfaces; }
            set
            {
                _enabledInterfaces = value;
                List<string> disabled;
                lock (_sync)
                {
                    disabled = _providers.Keys.Where(key => !IsEnabled(KindOf(key))).ToList();
                }
                foreach (string key in disabled)
                {
                    RemoveProvider(key);
                }
            }
        }

        /// <summary>
        /// Providers of the interfaces attached.
        /// </summary>
        internal static IEnumerable<DeviceProviderBase> Providers
        {
            get
            {
                lock (_sync)
                {
                    return _providers.Values.ToList();
                }
            }
        }

        /// <summary>
        /// Starts looking for interfaces, now and then every <see cref="SearchInterval"/> ms.
        /// </summary>
        internal static void StartCOMSearch()
        {
            if (SynchronizationContext.Current != null)
            {
                SyncToken = SynchronizationContext.Current;
            }
            lock (_sync)
            {
                if (_searchTimer == null)
                {
                    _searchTimer = new Timer(Search, null, 0, SearchInterval);
                }
            }
        }

        /// <summary>
        /// Stops looking for interfaces; the providers found stay.
        /// </summary>
        internal static void StopCOMSearch()
        {
            Timer timer;
            lock (_sync)
            {
                timer = _searchTimer;
                _searchTimer = null;
            }
            timer?.Dispose();
        }

        /// <summary>
        /// Stops looking and removes every provider, so a new search finds the interfaces afresh.
        /// </summary>
        internal static void Reset()
        {
            StopCOMSearch();
            List<string> keys;
            lock (_sync)
            {
                keys = _providers.Keys.ToList();
            }
            foreach (string key in keys)
            {
                RemoveProvider(key);
            }
        }

        private static SearchInterfaces KindOf(string key)
        {
            return key == BluetoothKey ? SearchInterfaces.Bluetooth : key.StartsWith(COMKey) ? SearchInterfaces.COM : SearchInterfaces.USB;
        }

        private static bool IsEnabled(SearchInterfaces kind)
        {
            return (_enabledInterfaces & kind) == kind;
        }

        private static void Search(object state)
        {
            // One look at a time: a slow look makes the next ticks pass.
            if (Interlocked.Exchange(ref _searching, 1) == 1)
            {
                return;
            }
            try
            {
                var present = new Dictionary<string, Func<DeviceProviderBase>>();
                if (IsEnabled(SearchInterfaces.USB))
                {
                    foreach (string serial in USBStreamBase.GetDevices(CP2102_USB.eDeviceType.Any))
                    {
                        present["USB:" + serial] = () => CreateUSBProvider(serial);
                    }
                    foreach (string serial in USBHIDStreamBase.GetDevices(CP2102_USB.eDeviceType.Any))
                    {
                        present["HID:" + serial] = () => new SingleDeviceProvider(USBFactory.GetUSBHIDStream(serial));
                    }
                }
                if (IsEnabled(SearchInterfaces.COM))
                {
                    foreach (string port in SerialPort.GetPortNames())
                    {
                        present[COMKey + port] = () => new SingleDeviceProvider(new COMPortStream(port));
                    }
                }
                if (IsEnabled(SearchInterfaces.Bluetooth))
                {
                    present[BluetoothKey] = () => new BluetoothDeviceProvider(new BluetoothProviderStream());
                }

                List<string> gone;
                List<KeyValuePair<string, Func<DeviceProviderBase>>> added;
                lock (_sync)
                {
                    gone = _providers.Keys.Where(key => !present.ContainsKey(key)).ToList();
                    added = present.Where(entry => !_providers.ContainsKey(entry.Key)).ToList();
                }
                foreach (string key in gone)
                {
                    RemoveProvider(key);
                }
                foreach (var entry in added)
                {
                    AddProvider(entry.Key, entry.Value());
                }
            }
            catch (Exception e)
            {
                OnExceptionThrown(e, null);
            }
            finally
            {
                Interlocked.Exchange(ref _searching, 0);
            }
        }

        /// <summary>
        /// An RFC1000 radio gets the MiWi manager of its network; any other USB interface a
        /// provider that searches it for one logger.
        /// </summary>
        private static DeviceProviderBase CreateUSBProvider(string serial)
        {
            USBStreamBase stream = USBFactory.GetUSBStream(serial);
            if (stream is RFC1000Stream)
            {
                return new MiWiManager(stream, OnExceptionThrown);
            }
            return new SingleDeviceProvider(stream);
        }

        private static void AddProvider(string key, DeviceProviderBase provider)
        {
            lock (_sync)
            {
                _providers[key] = provider;
            }
            // A MiWi manager was handed OnExceptionThrown when it was made; it is hooked once.
            provider.ExceptionThrown -= OnExceptionThrown;
            provider.ExceptionThrown += OnExceptionThrown;
            // The provider looks for loggers once the program has heard of it and hooked its
            // LoggerAttached, so no logger is found before anyone listens.
            Raise(InterfaceAttached, provider, () =>
            {
                lock (_sync)
                {
                    if (!_providers.ContainsValue(provider))
                    {
                        return;
                    }
                }
                provider.Enabled = true;
            });
        }

        private static void RemoveProvider(string key)
        {
            DeviceProviderBase provider;
            lock (_sync)
            {
                if (!_providers.TryGetValue(key, out provider))
                {
                    return;
                }
                _providers.Remove(key);
            }
            provider.Enabled = false;
            provider.ExceptionThrown -= OnExceptionThrown;
            provider.Dispose();
            Raise(InterfaceRemoved, provider);
        }

        private static void Raise(DeviceProviderChangedDelegate handler, DeviceProviderBase provider, Action then = null)
        {
            if (handler == null && then == null)
            {
                return;
            }
            SynchronizationContext context = SyncToken;
            if (context == null)
            {
                handler?.Invoke(provider);
                then?.Invoke();
            }
            else
            {
                context.Post(state => { handler?.Invoke(provider); then?.Invoke(); }, null);
            }
        }

        private static void OnExceptionThrown(Exception e, object sender)
        {
            ExceptionThrown?.Invoke(e, sender);
        }
    }
}
