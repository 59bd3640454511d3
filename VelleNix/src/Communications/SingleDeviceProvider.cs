/*
 * Searches one comm stream for a single attached data logger and reports the device once it is
 * found. Enabling the provider hooks the stream's Changed event, marks the stream busy, opens it
 * and starts a timer that runs IterateSearch at once and then every five seconds; a Changed event
 * also fires the timer at once. An iteration runs only when it gets the mutex without waiting. It
 * wakes the stream, tries baud rates, identifies the device, stops the search and adds the device
 * to the attached-devices dictionary. Removing the device or a bad disconnect restarts the search,
 * and Dispose waits for a running iteration before detaching the handler.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;

namespace VelleNix.Communications
{
    internal class SingleDeviceProvider : DeviceProviderBase
    {
        #region Fields
        #region Members

        /// <summary>
        /// Created stopped. StartSearch and port changes make it fire now and then every 5000 ms,
        /// and each iteration reschedules it as a single 5000 ms shot.
        /// </summary>
        Timer timer;

        /// <summary>
        /// True while an iteration holds the mutex; Dispose spins on it, and volatile lets that
        /// loop see the timer thread's writes.
        /// </summary>
        volatile bool timerEnabled;

        bool searching;

        /// <summary>
        /// Taken with a zero timeout, so a timer callback that overlaps a running iteration skips
        /// instead of queuing behind it.
        /// </summary>
        Mutex mutex = new Mutex();

        /// <summary>
        /// Tried first by SearchForLogger, which overwrites it with each rate it scans. After a
        /// success it holds the rate that worked.
        /// </summary>
        eBaudRates _baudRate = eBaudRates.br115200;

        #endregion Members
        #endregion Fields

        #region Constructor(s)

        internal SingleDeviceProvider(CommStream port)
            : base(port)
        {
            timer = new Timer(IterateSearch, null, Timeout.Infinite, Timeout.Infinite);
        }

        #endregion Constructor(s)

        #region Properties

        #region private
        internal bool Searching
        {
            get => searching;
            private set
            {
                searching = value;
            }
        }
        #endregion private

        #region internal
        /// <summary>
        /// Null when the dictionary is null or empty; closing the stream and continuing the search
        /// both depend on this being null.
        /// </summary>
        internal Device ConnectedDevice => _attachedDevices?.Values.FirstOrDefault();
        internal override bool Enabled
        {
            get => base.Enabled;
            set
            {
                // StartSearch and StopSearch run only on a real change, and the base value is set
                // first because StartSearch returns early while Enabled is false.
                if (Enabled != value)
                {
                    base.Enabled = value;
                    if (value) StartSearch();
                    else StopSearch();
                }
                base.Enabled = value;                
            }
        }
        #endregion

        #endregion Properties

        #region Methods
        #region Private

        #region Search
        void StartSearch()
        {
            try
            {
                if (!Enabled)
                    return;

                DebugOut.WriteLine("SearchThread", "Starting \"normal\" search on " + _stream?.ToString());

                // Attached before Open, so if opening fails below, a later Changed event can still
                // restart the timer.
                _stream.Changed += new DataReceivedHandler(mscTestPort_Changed);

                //Start the search
                Searching = true;
                _stream.IsBusy = true;
                _stream.Open();
                // Due time 0 runs the first iteration immediately on a pool thread.
                timer.Change(0, 5000);
            }
            catch (InterfaceException)
            {
                // Interface or I/O failures leave the provider enabled with no timer running until
                // a Changed event arrives.
                Searching = false;
                _stream.IsBusy = false;
            }
            catch (IOException)
            {
                Searching = false;
                _stream.IsBusy = false;
            }
            catch (UnauthorizedAccessException e)
            {
                // Setting Enabled to false goes through the setter, which calls StopSearch because
                // the value changes.
                OnExceptionThrown(e);
                Searching = false;
                _stream.IsBusy = false;
                Enabled = false;
            }
        }

        /// <summary>
        /// Disables the timer and clears the busy flags. The stream stays open while a device is
        /// connected.
        /// </summary>
        internal void StopSearch()
        {
            if (_isDisposed) 
                return;

            DebugOut.WriteLine("SearchThread", "Stopping search");

            try
            {
                //make sure the timer doesn't go off again.
                timer.Change(-1, -1);
            }
            catch { }

            Searching = false;
            _stream.IsBusy = false;
            //close the stream if it's not in use.
            if (ConnectedDevice == null)
                _stream.Close();
        }

        void IterateSearch(object _)
        {
            if (_isDisposed) 
                return;

            if (!Enabled) 
                return;

            if (mutex.WaitOne(0))
            {
                timerEnabled = true;
                try
                {
                    if (ConnectedDevice == null)
                    {
                        // Detached while probing so that Changed events do not reschedule the
                        // timer during this pass; the finally block reattaches it if no device was
                        // found.
                        _stream.Changed -= new DataReceivedHandler(mscTestPort_Changed);

                        DebugOut.WriteLine("SearchThread", "Iterating search on " + _stream?.ToString());

                        //If for some reason the stop bit didn't work and the data logger has been unplugged
                        //OR, if the data logger has auto powered off
                        //OR, if the data logger was asleep to preserve battery
                        //wake it up.
                        _stream.Wake();
                        //Give the internal LED a chance to turn off.
                        const int DELAY = 50;
                        Thread.Sleep(DELAY);

                        //try each of the available baud rates, and stop searching when you find the data logger.
                        if (SearchForLogger())
                        {
                            Device device = IdentifyDevice();
                            // If the provider was disabled while identifying, the new device is
                            // disposed and never reported.
                            if (!Enabled)
                            {
                                device.Dispose();
                                StopSearch();
                                return;
                            }

                            StopSearch();
                            DebugOut.WriteLine("SearchThread", "Search successful " + _stream?.ToString() +
                                                               ": " + device.Name +
                                                               ", Serial " + device.SerialNumber);
                            OnLoggerAttached(device);
                        }
                    }
                }
                catch (Exception e)
                {
                    // Communication, timeout, socket and access errors are logged, and the finally
                    // block schedules a retry in five seconds.
                    if (e is SocketException
                        || e is TimeoutException
                        || e is DeviceCommException
                        || e is UnauthorizedAccessException)
                    {
                        DebugOut.WriteLine("SearchThread", "Search Failed: " + timer?.ToString() + ", error: " + e.Message);
                        if (e is DeviceNotSupportedException)
                            OnExceptionThrown(e);
                        //retry in 5 seconds (handled in finally block)
                    }
                    else if (e is InterfaceException
                             || e is InvalidOperationException)
                    {
                        // Returning here still runs the finally block, so the mutex is released
                        // and a retry is still scheduled while enabled.
                        return;
                    }
                    else
                    {
                        OnExceptionThrown(e);
                    }
                }
                finally
                {
                    try
                    {
                        // Copied to a local before the null check so the check and the call use
                        // the same reference.
                        Timer t = timer;
                        if (t != null && Enabled)
                        {
                            try
                            {
                                // A one-shot schedule replaces the periodic one, so the next pass
                                // starts five seconds after this one ends, not on a fixed beat.
                                t.Change(5000, Timeout.Infinite);
                            }
                            catch (ObjectDisposedException) { } //Spurious.
                        }

                        if (!Enabled)
                            StopSearch();

                        // The Changed handler is reattached only while the provider is enabled and
                        // still has no device, which balances the removal at the start of the
                        // pass.
                        CommStream stream = _stream;
                        //If we still haven't found a data logger, re-attach and wait.
                        if (stream != null && ConnectedDevice == null && Enabled)
                        {
                            stream.Changed += new DataReceivedHandler(mscTestPort_Changed);
                        }

                        //release the mutex
                        mutex.ReleaseMutex();
                    }
                    catch (Exception e)
                    {
                        OnExceptionThrown(e);
                    }

                    timerEnabled = false;
                }
            }
            else
            {
                DebugOut.WriteLine("SearchThread", "Abandoning search due to re-entrancy on " + _stream.Name);
            }
        }

        protected virtual Device IdentifyDevice() => Device.Identify(this);

        #endregion Search
        #region Connections
        protected override void OnLoggerAttached(Device l)
        {
            // Locks the dictionary instance itself while adding, keyed by serial number, and
            // raising the base event.
            Dictionary<string, Device> dict = _attachedDevices;
            lock (dict)
            {
                _attachedDevices.Add(l.SerialNumber, l);
                base.OnLoggerAttached(l);
            }
        }

        protected override void OnLoggerRemoved(Device l)
        {
            // The stream is closed only when disabled; StartSearch then returns at once because
            // Enabled is false.
            if (!Enabled) 
                _stream.Close();
            base.OnLoggerRemoved(l);
            StartSearch();
        }

        void mscTestPort_Changed(object sender, EventArgs e)
        {
            DebugOut.WriteLine("SearchThread", "Port was changed " + Stream?.ToString());
            // A port change starts an iteration immediately and restores the five-second period.
            timer.Change(0, 5000);
        }
        #endregion Connections
        #region BaudRate Testing

        /// <returns>true if it found the right baudrate</returns>
        bool TestBaudRate(eBaudRates rate)
        {
            // A rate the stream does not list is rejected without touching the port; otherwise the
            // rate is set and a successful Wake counts as found.
            if (!_stream.SupportedBaudRates.Contains(rate))
                return false;
            _stream.BaudRate = rate;
            if (_stream.Wake())
                return true;
            return false;
        }

        /// <summary>
        /// For example, with supported rates 9600 and 115200 and a stored 115200 that fails, the
        /// loop retries 115200, then 9600. If 9600 wakes the logger, _baudRate stays 9600 and is
        /// tried first next time. If all rates fail, it keeps the last rate listed.
        /// </summary>
        bool SearchForLogger()
        {
            //try the last one we tested first.
            DebugOut.WriteLine("SearchThread", Stream.Name + " testing baud " + _baudRate.ToString());
            if (TestBaudRate(_baudRate))
                return true;
            //if that one didn't work, try all the others.
            foreach (eBaudRates rate in _stream.SupportedBaudRates)
            {
                _baudRate = rate;
                DebugOut.WriteLine("SearchThread", Stream.Name + " testing baud " + rate.ToString());
                if (!TestBaudRate(rate))
                    continue;
                return true;
            }
            return false;
        }
        #endregion BaudRate Testing

        /// <summary>
        /// Called for a device that did not disconnect properly: the device is disposed through the
        /// base, then searching resumes.
        /// </summary>
        protected override void Dispose(Device d)
        {
            base.Dispose(d);
            DebugOut.WriteLine("SearchThread", "Logger didn't disconnect properly, restarting search.");
            StartSearch();
        }
        #endregion Private

        /// <summary>
        /// Stops and disposes the timer, then spins until any running iteration finishes, so the
        /// stream is not torn down mid-search.
        /// </summary>
        public override void Dispose()
        {
            Timer t = timer;
            if (t != null)
            {
                try
                {
                    t.Change(Timeout.Infinite, Timeout.Infinite);
                    t.Dispose();
                    t = null;
                }
                catch (ObjectDisposedException) { }

                //spin while we wait for search to finish.
                while (timerEnabled) { Thread.Sleep(1); }
            }

            CommStream p = _stream;
            if (p != null)
            {
                // Turning the LEDs off is best effort; only exceptions that
                // Utils.IsCriticalException flags escape, and the rest let disposal continue.
                if (p is IHaveFancyLEDs) //make sure the lights are off here
                {
                    try
                    {
                        ((p as IHaveFancyLEDs).PrimaryLEDEnable = false);
                        ((p as IHaveFancyLEDs).SecondaryLEDEnable = false);
                    }
                    catch (Exception e)
                    {
                        //we don't care, let it keep disposing.
                        if (Utils.IsCriticalException(e))
                            throw;
                    }
                }

                p.Changed -= new DataReceivedHandler(mscTestPort_Changed);
            }

            base.Dispose();
        }
        #endregion Methods
    }
}
