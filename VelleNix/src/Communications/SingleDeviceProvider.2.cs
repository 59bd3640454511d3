/*
 * Keeps one stream searching for a single device and hands the device to the base provider once
 * found. Enabling starts a search that opens the stream and runs IterateSearch on a timer. Each
 * pass is guarded by a non-blocking mutex: it wakes the stream, probes baud rates starting with
 * the one remembered from earlier passes, identifies the device, then stops the search and reports
 * the attachment. While no device is connected, the stream's Changed event makes the timer fire at
 * once. Removing or disposing a device starts the search again, and Dispose stops the timer and
 * waits for a running pass.
 */
using System;
using System.Net.Sockets;
using System.Threading;
using System.Linq;

namespace VelleNix.Communications
{
    internal class SingleDeviceProvider : DeviceProviderBase
    {
        #region Fields

        /// <summary>
        /// Fires IterateSearch. It is created stopped, started with a 5000 ms period by StartSearch
        /// and the Changed handler, and rearmed as a 5000 ms one-shot after each pass.
        /// </summary>
        private Timer m_SearchForNewDevicesTimer;
        /// <summary>
        /// True while a pass holds the mutex; Dispose spins on it so it does not return while a
        /// pass is still running.
        /// </summary>
        private volatile bool m_SearchDetected = false;
        private bool _isDisposed;
        /// <summary>
        /// Taken with a zero timeout, so an overlapping timer callback skips its pass instead of
        /// queueing behind the running one.
        /// </summary>
        Mutex m_SearchMutex = new Mutex();

        /// <summary>
        /// Tried first on each pass; SearchForLogger overwrites it while scanning, so the next pass
        /// starts at the last rate tried.
        /// </summary>
        private eBaudRates _actualBaudRate = eBaudRates.br115200;
        private bool _searching = false;

        #endregion

        internal SingleDeviceProvider(CommStream stream) : base(stream)
        {
            m_SearchForNewDevicesTimer = new Timer(IterateSearch, null, Timeout.Infinite, Timeout.Infinite);
        }

        internal bool Searching
        {
            get { return _searching; }
            private set { _searching = value; }
        }

        /// <summary>
        /// Yields the first value of the attached dictionary, or null when that dictionary is null
        /// or holds nothing.
        /// </summary>
        internal Device ConnectedDevice
        {
            get
            {
                if (_attachedDevices == null)
                    return null;

                return _attachedDevices.Values.FirstOrDefault();
            }
        }

        internal override bool Enabled
        {
            get { return base.Enabled; }
            set
            {
                // Only a real change starts or stops the search, so assigning the current value
                // again does not reopen the stream or restart the timer.
                if (Enabled != value)
                {
                    base.Enabled = value;
                    if (value)
                        StartSearch();
                    else
                        StopSearch();
                }
                base.Enabled = value;
            }
        }

        /// <summary>
        /// Start searching for a device.
        /// </summary>
        private void StartSearch()
        {
            try
            {
                if (!Enabled)
                    return;

                DebugOut.WriteLine(nameof(SingleDeviceProvider), "Starting search on " + _stream);

                // Lets a change notification from the stream trigger an immediate pass through
                // mscTestPort_Changed.
                _stream.Changed += mscTestPort_Changed;
                Searching = true;
                _stream.IsBusy = true;
                _stream.Open();
                // The first pass runs at once, then every 5000 ms until a pass rearms the timer as
                // a one-shot.
                m_SearchForNewDevicesTimer.Change(0, 5000);
            }
            catch (InterfaceException)
            {
                // Interface and IO failures leave Enabled set, so a later Changed event or Enabled
                // toggle can retry.
                Searching = false;
                _stream.IsBusy = false;
            }
            catch (System.IO.IOException)
            {
                Searching = false;
                _stream.IsBusy = false;
            }
            catch (UnauthorizedAccessException ex)
            {
                OnExceptionThrown(ex);
                Searching = false;
                _stream.IsBusy = false;
                // Reports an access failure and disables the provider; the Enabled setter sees the
                // change and calls StopSearch.
                Enabled = false;
            }
        }

        /// <summary>
        /// Stop searching for a device.
        /// </summary>
        internal void StopSearch()
        {
            // After Dispose the timer is already disposed, so returning here also leaves the
            // stream untouched.
            if (_isDisposed)
                return;

            DebugOut.WriteLine(nameof(SingleDeviceProvider), "Attempting to stop search...");

            // Any exception from stopping the timer is ignored, so busy and searching are still
            // cleared.
            try { m_SearchForNewDevicesTimer.Change(Timeout.Infinite, Timeout.Infinite); }  catch { }
            
            Searching = false;
            _stream.IsBusy = false;

            // The stream is closed only when no device is attached.
            if (ConnectedDevice == null)
                _stream.Close();
        }

        /// <summary>
        /// Continue to iterate the search for a new device.
        /// </summary>
        private void IterateSearch(object state)
        {
            Device tempDevice;

            if (_isDisposed)
                return;

            if (!Enabled)
                return;

            // Returns false at once when another callback holds the mutex; that pass is logged and
            // skipped.
            if (m_SearchMutex.WaitOne(0))
            {
                m_SearchDetected = true;
                try
                {
                    if (ConnectedDevice == null)
                    {
                        // Unsubscribed for the length of the pass so notifications raised while
                        // probing do not retrigger the timer; the finally block resubscribes while
                        // still searching.
                        _stream.Changed -= mscTestPort_Changed;

                        DebugOut.WriteLine(nameof(SingleDeviceProvider), "Searching for a new device: " + _stream);
                        _stream.Wake();
                        int sleep = 50;
                        Thread.Sleep(sleep);

                        if (SearchForLogger())
                        {
                            tempDevice = IdentifyDevice();
                            // If the provider was disabled during identification, the found device
                            // is disposed instead of attached.
                            if (!Enabled)
                            {
                                ((IDisposable)tempDevice).Dispose();
                                StopSearch();
                                return;
                            }

                            // ConnectedDevice is still null here, so StopSearch also closes the
                            // stream before OnLoggerAttached adds the device.
                            StopSearch();
                            DebugOut.WriteLine(nameof(SingleDeviceProvider), "We have a connection: " + _stream + ", Name: " + tempDevice.Name + ", Serial: " + tempDevice.SerialNumber);
                            OnLoggerAttached(tempDevice);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Socket, timeout, device-communication and access failures are only logged.
                    // InterfaceException and InvalidOperationException are dropped silently, and
                    // anything else goes to OnExceptionThrown.
                    if (ex is System.Net.Sockets.SocketException || ex is TimeoutException || ex is DeviceCommException || ex is UnauthorizedAccessException)
                    {
                        DebugOut.WriteLine(nameof(SingleDeviceProvider), nameof(IterateSearch) + " has thrown: " + m_SearchForNewDevicesTimer?.ToString() + ": " + ex.Message);
                        if (ex is DeviceNotSupportedException)
                            OnExceptionThrown(ex);
                    }
                    else if (!(ex is InterfaceException) && !(ex is System.InvalidOperationException))
                    {
                        OnExceptionThrown(ex);
                    }
                }
                finally
                {
                    try
                    {
                        var searchTimer = m_SearchForNewDevicesTimer;
                        if (searchTimer != null && Enabled)
                        {
                            try
                            {
                                // Rearmed as a one-shot, so the next pass starts 5000 ms after
                                // this one ends; ObjectDisposedException means Dispose raced this
                                // pass.
                                searchTimer.Change(5000, Timeout.Infinite);
                            }
                            catch (ObjectDisposedException)
                            {
                            }
                        }

                        if (!Enabled)
                            StopSearch();

                        CommStream tempComStream = _stream;

                        // Resubscribes only while still waiting for a device, so no handler is
                        // attached once a device is connected.
                        if (tempComStream != null && ConnectedDevice == null && Enabled)
                            tempComStream.Changed += mscTestPort_Changed;

                        // Released on the same thread that acquired it, as a Mutex requires.
                        m_SearchMutex.ReleaseMutex();
                    }
                    catch (Exception ex)
                    {
                        OnExceptionThrown(ex);
                    }

                    // Cleared outside the inner try, so Dispose's wait ends even when the cleanup
                    // throws.
                    m_SearchDetected = false;
                }
            }
            else
            {
                DebugOut.WriteLine(nameof(SingleDeviceProvider), "Mutex is being held by another thread - " + _stream.Name);
            }
        }

        protected virtual Device IdentifyDevice()
        {
            return Device.Identify(this);
        }

        protected override void OnLoggerAttached(Device device)
        {
            var tempAttachedDevices = this._attachedDevices;
            bool deviceAdded = false;
            
            try
            {
                // The lock is taken on the dictionary instance read at entry, and it is exited
                // only if it was actually acquired.
                System.Threading.Monitor.Enter(tempAttachedDevices, ref deviceAdded);
                _attachedDevices.Add(device.SerialNumber, device);
                base.OnLoggerAttached(device);
            }
            finally
            {
                if (deviceAdded)
                    System.Threading.Monitor.Exit(tempAttachedDevices);
            }
        }

        protected override void OnLoggerRemoved(Device device)
        {
            // Closes the stream when disabled; the following StartSearch then returns at once.
            if (!Enabled)
                this._stream.Close();

            base.OnLoggerRemoved(device);

            StartSearch();
        }

        private void mscTestPort_Changed(object obj, EventArgs eventArgs)
        {
            DebugOut.WriteLine(nameof(SingleDeviceProvider), "Device Added. Port: " + Stream);
            m_SearchForNewDevicesTimer.Change(0, 5000);
        }

        /// <summary>
        /// True only when the stream supports the rate and Wake succeeds at it; the rate stays set
        /// on the stream even on failure.
        /// </summary>
        private bool TestBaudRate(eBaudRates br)
        {
            if (_stream.SupportedBaudRates.Contains(br))
            {
                _stream.BaudRate = br;
                if (_stream.Wake())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Tries the remembered rate, then every supported rate in list order. Example: with 115200
        /// remembered and list [9600, 115200], if 115200 fails then 9600 is tried and stored. If
        /// nothing wakes, the last rate in the list is stored.
        /// </summary>
        private bool SearchForLogger()
        {
            DebugOut.WriteLine(nameof(SingleDeviceProvider), Stream.Name + @" - Searching for device at " + _actualBaudRate.ToString());

            if (TestBaudRate(_actualBaudRate))
            {
                return true;
            }
            else
            {
                // look at the other baudrates
                foreach (eBaudRates br in _stream.SupportedBaudRates)
                {
                    _actualBaudRate = br;
                    DebugOut.WriteLine(nameof(SingleDeviceProvider), Stream.Name + " - Searching for device at " + br.ToString());
                    if (TestBaudRate(br))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        protected override void Dispose(Device device)
        {
            base.Dispose(device);

            DebugOut.WriteLine(nameof(SingleDeviceProvider), "Device Removed");

            // A disposed device means the search starts again.
            StartSearch();
        }

        public override void Dispose()
        {
            _isDisposed = true;
            // The flag is set first so timer callbacks and StopSearch return early. After stopping
            // the timer, the loop below waits for any running pass to clear m_SearchDetected.
            var searchTimer = m_SearchForNewDevicesTimer;
            if (searchTimer != null)
            {
                try
                {
                    searchTimer.Change(Timeout.Infinite, Timeout.Infinite);
                    searchTimer.Dispose();
                    searchTimer = null;
                }
                catch (ObjectDisposedException)
                {
                }
                
                while (m_SearchDetected) { Thread.Sleep(1); };
            }

            var tempComStream = _stream;
            if (tempComStream != null)
            {
                // LEDs are switched off on shutdown; only exceptions judged critical propagate.
                if (tempComStream is IHaveFancyLEDs)
                {
                    try
                    {
                        ((tempComStream as IHaveFancyLEDs)).PrimaryLEDEnable = false;
                        ((tempComStream as IHaveFancyLEDs)).SecondaryLEDEnable = false;
                    }
                    catch (Exception exception)
                    {
                        // swallow communication exceptions
                        if (Utils.IsCriticalException(exception))
                            throw;
                    }
                }
                // Keeps further stream notifications from reaching this provider's disposed timer.
                tempComStream.Changed -= mscTestPort_Changed; 
            }

            base.Dispose();
        }
    }
}
