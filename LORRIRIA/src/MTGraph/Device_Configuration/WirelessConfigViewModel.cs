/*
 * A WPF view model for a wireless network diagnostics screen, driving a MiWiManager given to its
 * constructor. It mirrors the manager's NetworkBeacons list into an observable Beacons collection
 * of cg objects. It exposes commands that send broadcast or addressed messages, or start Pinger,
 * TraceRouter and MultiPinger runs against the selected beacon. Results come back through
 * callbacks and are queued onto the UI dispatcher as ConsoleLines entries. Three toggle properties
 * switch radio test modes, one of them through a background thread. A serialization surrogate
 * selector at the end lets every VelleNix.Device subclass fall back to the surrogate registered
 * for VelleNix.Device.
 */
using System;
using System.Text;
using System.Linq;
using System.Windows;
using System.Threading;
using System.Windows.Input;
using VelleNix.Devices;
using ObdaLio.Helpers;
using VelleNix.Communications.MiWi;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace MTGraph.Device_Configuration
{
    /// <summary>
    /// All state is set up in the constructor. Callbacks that may arrive off the UI thread touch
    /// the bound collections only through Application.Current.Dispatcher.
    /// </summary>
    internal sealed class WirelessConfigViewModel : VelleNix.Helpers.NotifyPropertyChangedBase
    {
        #region Properties

        /// <summary>
        /// Every command and toggle goes through this manager; the constructor subscribes to its
        /// logger events and to its NetworkBeacons list.
        /// </summary>
        public VelleNix.Communications.MiWiManager Manager
        {
            get { return _manager; }
            private set { _manager = value; }
        }
        private VelleNix.Communications.MiWiManager _manager;

        /// <summary>
        /// Kept in step with Manager.NetworkBeacons by NetworkBeacons_ListChanged, which matches
        /// entries by their Beacon reference and changes the collection only on the UI thread.
        /// </summary>
        public ObservableCollection<cg> Beacons
        {
            get { return _beacons; }
            private set { _beacons = value; }
        }
        private ObservableCollection<cg> _beacons;

        public ICommand GetBeaconsCommand
        {
            get { return _getBeaconsCommand; }
            private set { _getBeaconsCommand = value; }
        }
        private ICommand _getBeaconsCommand;

        public ICommand PingBeaconCommand
        {
            get { return _pingBeaconCommand; }
            private set { _pingBeaconCommand = value; }
        }
        private ICommand _pingBeaconCommand;

        public ICommand BuzzCommand
        {
            get { return _buzzCommand; }
            private set { _buzzCommand = value; }
        }
        private ICommand _buzzCommand;

        public ICommand KillAllCommand
        {
            get { return _killAllCommand; }
            private set { _killAllCommand = value; }
        }
        private ICommand _killAllCommand;

        public ICommand KillCommand
        {
            get { return _killCommand; }
            private set { _killCommand = value; }
        }
        private ICommand _killCommand;

        public ICommand GetBeaconCommand
        {
            get { return _getBeaconCommand; }
            private set { _getBeaconCommand = value; }
        }
        private ICommand _getBeaconCommand;

        public ICommand TraceCommand
        {
            get { return _traceCommand; }
            private set { _traceCommand = value; }
        }
        private ICommand _traceCommand;

        public ICommand LocalPingCommand
        {
            get { return _localPingCommand; }
            private set { _localPingCommand = value; }
        }
        private ICommand _localPingCommand;

        public ICommand MultiPingCommand
        {
            get { return _multiPingCommand; }
            private set { _multiPingCommand = value; }
        }
        private ICommand _multiPingCommand;

        public ICommand ResetRoutesCommand
        {
            get { return _resetRoutesCommand; }
            private set { _resetRoutesCommand = value; }
        }
        private ICommand _resetRoutesCommand;

        public ICommand ClearConsoleCommand
        {
            get { return _clearConsoleCommand; }
            private set { _clearConsoleCommand = value; }
        }
        private ICommand _clearConsoleCommand;

        public ICommand CopyConsoleCommand
        {
            get { return _copyConsoleCommand; }
            private set { _copyConsoleCommand = value; }
        }
        private ICommand _copyConsoleCommand;

        public ICommand ResetMeCommand
        {
            get { return _resetMeCommand; }
            private set { _resetMeCommand = value; }
        }
        private ICommand _resetMeCommand;

        public ICommand GetMRFDumpCommand
        {
            get { return _getMRFDumpCommand; }
            private set { _getMRFDumpCommand = value; }
        }
        private ICommand _getMRFDumpCommand;

        public ICommand SetOutputPowerCommand
        {
            get { return _setOutputPowerCommand; }
            private set { _setOutputPowerCommand = value; }
        }
        private ICommand _setOutputPowerCommand;

        /// <summary>
        /// Only stored here; the radio gets the value only when SetOutputPowerCommand runs.
        /// </summary>
        public byte OutputPower
        {
            get { return _outputPower; }
            set
            {
                if (value == _outputPower)
                    return;

                _outputPower = value;
                OnPropertyChanged("OutputPower");
            }
        }
        private byte _outputPower;

        /// <summary>
        /// ReferenceEquals means picking the same object again raises no change notification.
        /// BeaconSelected reads this for the CanExecute of every per-beacon command.
        /// </summary>
        public cg SelectedBeacon
        {
            get { return _selectedBeacon; }
            set
            {
                if (ReferenceEquals(value, _selectedBeacon))
                    return;

                _selectedBeacon = value;
                OnPropertyChanged("SelectedBeacon");
            }
        }
        private cg _selectedBeacon;

        #region BuzzTime

        /// <summary>
        /// Defaults to 120 and is passed as is to BuzzRFC101A by DoBuzz.
        /// </summary>
        public byte BuzzTime
        {
            get { return _buzzTime; }
            set
            {
                if (value == _buzzTime)
                    return;

                _buzzTime = value;
                OnPropertyChanged("BuzzTime");
            }
        }
        private byte _buzzTime = 120;

        #endregion

        #region Continuous Transmit

        /// <summary>
        /// Turning on sets the stop flag and starts a fresh background thread. Turning off only
        /// clears the flag, so the loop ends after its current send and sleep. The early return on
        /// an unchanged value keeps a second "on" from starting another thread.
        /// </summary>
        public bool ContinuousTransmit
        {
            get { return _continuousTransmit; }
            set
            {
                if (value == _continuousTransmit)
                    return;

                _continuousTransmit = value;
                OnPropertyChanged("ContinuousTransmit");

                if (value)
                {
                    _transmitting = true;
                    _transmitThread = new Thread(DoContinuousTransmit) { IsBackground = true };
                    _transmitThread.Start();
                }
                else
                    _transmitting = false;
            }
        }
        private Thread _transmitThread;
        private bool _continuousTransmit;
        /// <summary>
        /// Stop flag written by the setter on the UI side and polled by the worker thread on each
        /// loop pass.
        /// </summary>
        private bool _transmitting;

        /// <summary>
        /// Broadcasts a 64-byte block of 0xFF, then sleeps 20 ms. That gives at most about 50 sends
        /// per second, fewer when a send itself takes time.
        /// </summary>
        private void DoContinuousTransmit()
        {
            while (_transmitting)
            {
                Manager.SendMessageByBroadcast(Enumerable.Repeat<byte>(0xFF, 64));
                Thread.Sleep(20);
            }
        }

        #endregion

        #region Continuous Transmit (unmodulated)

        /// <summary>
        /// Unlike ContinuousTransmit, no thread is involved. The new state goes straight to
        /// Manager.SetSingleTone after listeners are notified.
        /// </summary>
        public bool ContinuousTransmitUnmod
        {
            get { return _continuousTransmitUnmod; }
            set
            {
                if (value == _continuousTransmitUnmod)
                    return;

                _continuousTransmitUnmod = value;
                OnPropertyChanged("ContinuousTransmitUnmod");
                Manager.SetSingleTone(value);
            }
        }
        private bool _continuousTransmitUnmod;

        #endregion

        #region Prevent TX

        /// <summary>
        /// Passes the new state straight to Manager.PreventTX; repeating the same value makes no
        /// call.
        /// </summary>
        public bool PreventTX
        {
            get { return _preventTX; }
            set
            {
                if (value == _preventTX)
                    return;

                _preventTX = value;
                OnPropertyChanged("PreventTX");
                Manager.PreventTX(value);
            }
        }
        private bool _preventTX;

        #endregion

        #region LocalPingTime

        /// <summary>
        /// Becomes the third byte of the DoLocalPing payload, so it is limited to 0–255.
        /// </summary>
        public byte LocalPingTime
        {
            get { return _localPingTime; }
            set
            {
                if (value == _localPingTime)
                    return;

                _localPingTime = value;
                OnPropertyChanged("LocalPingTime");
            }
        }
        private byte _localPingTime;

        #endregion

        #region MultiPingCount

        /// <summary>
        /// Defaults to 1000 and is read when MultiPingCommand runs, so later edits don't affect a
        /// run already started.
        /// </summary>
        public int MultiPingCount
        {
            get { return _multiPingCount; }
            set
            {
                if (value == _multiPingCount)
                    return;

                _multiPingCount = value;
                OnPropertyChanged("MultiPingCount");
            }
        }
        private int _multiPingCount = 1000;

        #endregion

        /// <summary>
        /// Output log for the screen. Lines are added only through AppendConsoleLine on the
        /// dispatcher, and removed or copied by ClearConsoleCommand and CopyConsoleCommand.
        /// </summary>
        public ObservableCollection<string> ConsoleLines
        {
            get { return _consoleLines; }
            private set { _consoleLines = value; }
        }
        private ObservableCollection<String> _consoleLines;

        #endregion

        #region Constructor

        internal WirelessConfigViewModel(VelleNix.Communications.MiWiManager manager)
        {
            ConsoleLines = new ObservableCollection<string>();

            Manager = manager;

            Manager.LoggerAttached += Manager_LoggerUpdate;
            Manager.LoggerRemoved += Manager_LoggerUpdate;

            // Seeds the collection from the beacons present now, before subscribing. Any later
            // change triggers a full reconcile, so nothing added after this snapshot is lost.
            Beacons = new ObservableCollection<cg>(manager.NetworkBeacons.Select(b => new cg(b)));
            manager.NetworkBeacons.ListChanged += NetworkBeacons_ListChanged;

            GetBeaconsCommand = new RelayCommand((a) => DoGetBeacons(a));
            // Per-beacon commands use BeaconSelected as CanExecute, so they are disabled until
            // SelectedBeacon is non-null. The global ones have no condition.
            PingBeaconCommand = new RelayCommand((a) => DoPing(a), BeaconSelected);
            BuzzCommand = new RelayCommand((a) => DoBuzz(a), BeaconSelected);
            KillAllCommand = new RelayCommand((a) => DoKillAll(a));
            KillCommand = new RelayCommand((a) => DoKill(a), BeaconSelected);
            GetBeaconCommand = new RelayCommand((a) => DoGetBeacon(a), BeaconSelected);
            TraceCommand = new RelayCommand((a) => DoTrace(a), BeaconSelected);
            LocalPingCommand = new RelayCommand((a) => DoLocalPing(a), BeaconSelected);
            MultiPingCommand = new RelayCommand((a) => DoMultiPing(a), BeaconSelected);
            ResetRoutesCommand = new RelayCommand((g) => { Manager.ResetRoutes(); });
            ClearConsoleCommand = new RelayCommand((i) => { ConsoleLines.Clear(); });
            CopyConsoleCommand = new RelayCommand((a) => DoCopyConsole(a));
            ResetMeCommand = new RelayCommand((a) => DoResetMe(a));
            GetMRFDumpCommand = new RelayCommand((a) => DoGetMRFDump(a));
            SetOutputPowerCommand = new RelayCommand(a => DoSetOutputPower(a));
        }

        /// <summary>
        /// Every line, including the last, ends with a line break in the copied text. Three lines
        /// "a", "b", "c" become "a", "b" and "c", each followed by a line break.
        /// </summary>
        private void DoCopyConsole(object a)
        {
            StringBuilder b = new StringBuilder();
            foreach (String item in ConsoleLines)
                b.AppendLine(item);

            System.Windows.Clipboard.SetText(b.ToString());
        }

        private void DoSetOutputPower(object a)
        {
            // Sends whatever OutputPower holds when the command runs.
            Manager.SetOutputPower(OutputPower);
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Both LoggerAttached and LoggerRemoved land here. The device argument is ignored: only
        /// the selected beacon refreshes its connected devices, and nothing happens if none is
        /// selected.
        /// </summary>
        private void Manager_LoggerUpdate(VelleNix.Device a)
        {
            if (SelectedBeacon != null)
                SelectedBeacon.UpdateConnectedDevices();
        }

        private void NetworkBeacons_ListChanged(object a, System.ComponentModel.ListChangedEventArgs b)
        {
            // The event args are ignored and a full two-way reconcile is queued on the UI thread.
            // Example: manager list {A, B} and Beacons holding A and C; B is appended, then C's
            // entry is removed, leaving A and B.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                foreach (var item in Manager.NetworkBeacons.ToArray())
                {
                    if (Beacons.FirstOrDefault(beacon => beacon.Beacon == item) == null)
                        Beacons.Add(new cg(item));
                }

                // Iterates a copy, because removing from Beacons while enumerating it directly
                // would throw.
                foreach (var item in Beacons.ToArray())
                {
                    if (!Manager.NetworkBeacons.Contains(item.Beacon))
                        Beacons.Remove(item);
                }
            }));
        }

        #endregion

        #region DoBeacons

        private void DoPing(object a)
        {
            var h = SelectedBeacon.Beacon.Address;
            // The ping runs on its own; the outcome arrives later in PingReceiptHander.
            new Pinger(h, Manager, PingReceiptHander).Start();
        }

        private bool BeaconSelected(object a)
        {
            return SelectedBeacon != null;
        }
        private void PingReceiptHander(object a, EventArgs b)
        {
            // Success logs the recipient and round-trip time in milliseconds; failure logs the
            // timed-out format with the recipient only.
            Pinger p = a as Pinger;
            if (p.Succeeded)
                AppendConsoleLine(LORRIRIA.Properties.WirelessDiagRes.PingReceivedFormat, p.Recipient, p.TransitTime.TotalMilliseconds);
            else
                AppendConsoleLine(LORRIRIA.Properties.WirelessDiagRes.PingTimedOutFormat, p.Recipient);
        }

        private void DoBuzz(object a)
        {
            Manager.BuzzRFC101A(SelectedBeacon.Beacon.Address, BuzzTime);
        }

        private void DoKill(object a)
        {
            Manager.KillRFC1000(SelectedBeacon.Beacon.Address);
        }

        /// <summary>
        /// Needs no selection, so the command is always enabled.
        /// </summary>
        private void DoKillAll(object a)
        {
            Manager.KillAll();
        }

        private void DoGetBeacons(object a)
        {
            // DoGetBeacon sends the same two bytes to one beacon's short address instead of
            // broadcasting.
            Manager.SendMessageByBroadcast(new byte[] { 18, 78 });
        }

        private void DoGetBeacon(object a)
        {
            Manager.SendMessageByShortAddress(SelectedBeacon.Beacon.Address, new byte[] { 18, 78 });
        }

        private void DoResetMe(object a)
        {
            Manager.ResetRFC101A();
        }

        private void DoGetMRFDump(object a)
        {
            Manager.GetTXMDump();
        }

        private void DoTrace(object a)
        {
            var h = SelectedBeacon.Beacon.Address;
            // Traces from the manager's own address to the selected beacon; TraceEndHander reports
            // the result.
            new TraceRouter(h, Manager.MyAddress, Manager, TraceEndHander).Start();
        }

        private void TraceEndHander(object a, EventArgs b)
        {
            TraceRouter t = a as TraceRouter;
            if (t.Succeeded)
            {
                int count = 0;
                // A header with the hop count is followed by one numbered line per hop, counting
                // from 0. For three hops the output is the header, then "0: …", "1: …" and "2: …".
                AppendConsoleLine(LORRIRIA.Properties.WirelessDiagRes.TracedHopsFormat, t.StartTarget, t.AddressHops.Count);
                foreach (MiWiAddressStruct address in t.AddressHops)
                    AppendConsoleLine("{0}: {1}", count++, address);
            }
            else
                AppendConsoleLine(LORRIRIA.Properties.WirelessDiagRes.TracerouteTimedOutFormat, t.Recipient);
        }

        /// <summary>
        /// Sends a three-byte payload: two fixed bytes, then LocalPingTime. With LocalPingTime 5
        /// the bytes are {0, 120, 5}.
        /// </summary>
        private void DoLocalPing(object a)
        {
            List<byte> payload = new List<byte>();
            payload.Add(0);
            payload.Add(120);
            payload.Add(LocalPingTime);
            Manager.SendMessageByShortAddress(SelectedBeacon.Beacon.Address, payload);
        }

        private void DoMultiPing(object a)
        {
            var h = SelectedBeacon.Beacon.Address;
            // MultiPingCount is captured here; MultiPingCompleteHandler logs the summary once the
            // run completes.
            new MultiPinger(h, Manager, MultiPingCompleteHandler, MultiPingCount).Start();
        }

        private void MultiPingCompleteHandler(object a, EventArgs b)
        {
            MultiPinger p = a as MultiPinger;
            // Goes through the single-argument overload, so braces in the results text are not
            // treated as format placeholders.
            AppendConsoleLine(p.GetResultsString());
        }
        #endregion

        #region Tools

        /// <summary>
        /// Formats with string.Format, so braces in the format string are placeholders and a
        /// literal brace must be doubled.
        /// </summary>
        private void AppendConsoleLine(string a, params object[] b)
        {
            AppendConsoleLine(string.Format(a, b));
        }

        private void AppendConsoleLine(string a)
        {
            // BeginInvoke queues the add on the UI thread and returns at once, so ping and trace
            // callbacks may log from any thread. Lines queued at the same priority appear in the
            // order they were queued.
            Application.Current.Dispatcher.BeginInvoke(new Action(() => { ConsoleLines.Add(a); }));
        }

        #endregion
    }
    /// <summary>
    /// Surrogate selector for VelleNix.Device and its subclasses.
    /// </summary>
    internal sealed class DeviceSurrogateSelector : System.Runtime.Serialization.SurrogateSelector
    {
        /// <summary>
        /// The exact-type lookup runs first. When the fallback runs, the out selector is
        /// overwritten by that second lookup.
        /// </summary>
        public override System.Runtime.Serialization.ISerializationSurrogate GetSurrogate(Type type, System.Runtime.Serialization.StreamingContext context, out System.Runtime.Serialization.ISurrogateSelector selector)
        {
            System.Runtime.Serialization.ISerializationSurrogate result = base.GetSurrogate(type, context, out selector);

            if (result == null)
            {
                // When no surrogate is registered for the exact type, any subclass of
                // VelleNix.Device, at any depth, uses the one registered for VelleNix.Device. One
                // registration then covers all device types. VelleNix.Device itself is found by
                // the base lookup above.
                if (type.IsSubclassOf(typeof(VelleNix.Device)))
                    result = base.GetSurrogate(typeof(VelleNix.Device), context, out selector);
            }

            // Null when neither the exact type nor the VelleNix.Device fallback has a registered
            // surrogate.
            return result;
        }
    }
}
