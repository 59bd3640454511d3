using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using VelleNix;
using VelleNix.Communications;
using VelleNix.Communications.MiWi;
using ObdaLio.Helpers;
using System.Text;
using System.Collections.ObjectModel;
using System.Threading;

namespace LORRIRIA.Wireless
{
    /// <summary>
    /// Wireless diagnostics view model
    /// </summary>
    internal sealed class WirelessDiagnosticsViewModel : VelleNix.Helpers.NotifyPropertyChangedBase
    {
        /// <summary>
        /// Gets or sets the manager
        /// </summary>
        /// <value>The manager</value>
        public MiWiManager Manager { get; private set; }

        /// <summary>
        /// Gets or sets the beacons
        /// </summary>
        /// <value>The beacons</value>
        public ObservableCollection<BeaconViewModel> Beacons { get; private set; }

        /// <summary>
        /// Gets or sets the get beacons command
        /// </summary>
        /// <value>The get beacons command</value>
        public ICommand GetBeaconsCommand { get; private set; }

        /// <summary>
        /// Gets or sets the ping beacon command
        /// </summary>
        /// <value>The ping beacon command</value>
        public ICommand PingBeaconCommand { get; private set; }

        /// <summary>
        /// Gets or sets the buzz command
        /// </summary>
        /// <value>The buzz command</value>
        public ICommand BuzzCommand { get; private set; }

        /// <summary>
        /// Gets or sets the kill all command
        /// </summary>
        /// <value>The kill all command</value>
        public ICommand KillAllCommand { get; private set; }

        /// <summary>
        /// Gets or sets the kill command
        /// </summary>
        /// <value>The kill command</value>
        public ICommand KillCommand { get; private set; }

        /// <summary>
        /// Gets or sets the get beacon command
        /// </summary>
        /// <value>The get beacon command</value>
        public ICommand GetBeaconCommand { get; private set; }

        /// <summary>
        /// Gets or sets the trace command
        /// </summary>
        /// <value>The trace command</value>
        public ICommand TraceCommand { get; private set; }

        /// <summary>
        /// Gets or sets the local ping command
        /// </summary>
        /// <value>The local ping command</value>
        public ICommand LocalPingCommand { get; private set; }

        /// <summary>
        /// Gets or sets the multi ping command
        /// </summary>
        /// <value>The multi ping command</value>
        public ICommand MultiPingCommand { get; private set; }

        /// <summary>
        /// Gets or sets the reset routes command
        /// </summary>
        /// <value>The reset routes command</value>
        public ICommand ResetRoutesCommand { get; private set; }

        /// <summary>
        /// Gets or sets the clear console command
        /// </summary>
        /// <value>The clear console command</value>
        public ICommand ClearConsoleCommand { get; private set; }

        /// <summary>
        /// Gets or sets the copy console command
        /// </summary>
        /// <value>The copy to clipboard command</value>
        public ICommand CopyConsoleCommand { get; private set; }

        /// <summary>
        /// Gets or sets the reset me command
        /// </summary>
        /// <value>The reset me command</value>
        public ICommand ResetMeCommand { get; private set; }

        /// <summary>
        /// Gets or sets the TXM dump command
        /// </summary>
        /// <value>The TXM dump command</value>
        public ICommand GetMRFDumpCommand { get; private set; }

        /// <summary>
        /// Gets or sets the set output power command
        /// </summary>
        /// <value>The set output power command</value>
        public ICommand SetOutputPowerCommand { get; private set; }

        /// <summary>
        /// Gets or sets the output power
        /// </summary>
        /// <value>The output power</value>
        public byte OutputPower
        {
            get { return outputPower; }
            set
            {
                if (value == outputPower) return;
                outputPower = value;
                OnPropertyChanged("OutputPower");
            }
        }
        private byte outputPower;

        /// <summary>
        /// Gets or sets the selected beacon
        /// </summary>
        /// <value>The selected beacon</value>
        public BeaconViewModel SelectedBeacon
        {
            get { return selectedItem; }
            set
            {
                if (value == selectedItem) return;
                selectedItem = value;
                OnPropertyChanged("SelectedBeacon");
            }
        }
        private BeaconViewModel selectedItem;


        /// <summary>
        /// Gets or sets a value indicating whether [continuous transmit].
        /// </summary>
        /// <value><c>true</c> if [continuous transmit]; otherwise, <c>false</c>.</value>
        public bool ContinuousTransmit
        {
            get { return continuousTransmit; }
            set
            {
                // Besides suppressing a redundant PropertyChanged, this return keeps the transmit
                // thread from being started or stopped twice.
                if (value == continuousTransmit) return;
                continuousTransmit = value;
                OnPropertyChanged("ContinuousTransmit");

                if (value)
                {
                    transmitEnabled = true;
                    // A new background thread is started on every switch to true; the equality
                    // check above keeps a repeated true from starting a second one, and
                    // IsBackground lets the process exit while it is still sending.
                    transmitThread = new Thread(DoContinuousTransmit) { IsBackground = true };
                    transmitThread.Start();
                }
                else
                {
                    transmitEnabled = false;
                }
            }
        }
        private bool continuousTransmit = false;
        private void DoContinuousTransmit()
        {
            // The flag is re-read on each pass, so after it is cleared the loop ends once the
            // current send and up to 20 ms of sleep have finished.
            while (transmitEnabled)
            {
                // Each pass broadcasts 64 bytes of 0xFF; at one send per 20 ms that is at most 50
                // sends, or 3200 payload bytes, per second.
                this.Manager.SendMessageByBroadcast(Enumerable.Repeat<byte>(0xFF, 64));
                Thread.Sleep(20);
            }
        }
        private Thread transmitThread;
        private bool transmitEnabled;

        /// <summary>
        /// Gets or sets a value indicating whether [continuous transmit unmod].
        /// </summary>
        /// <value><c>true</c> if [continuous transmit unmod]; otherwise, <c>false</c>.</value>
        public bool ContinuousTransmitUnmod
        {
            get { return continuousTransmitUnmod; }
            set
            {
                if (value == continuousTransmitUnmod) return;
                continuousTransmitUnmod = value;
                OnPropertyChanged("ContinuousTransmitUnmod");

                // The manager is told on every change, both on and off; unlike ContinuousTransmit,
                // no thread is started here.
                this.Manager.SetSingleTone(value);
            }
        }
        private bool continuousTransmitUnmod = false;

        /// <summary>
        /// Gets or sets a value indicating whether [prevent tx].
        /// </summary>
        /// <value><c>true</c> if [prevent transmit]; otherwise, <c>false</c>.</value>
        public bool PreventTX
        {
            get { return preventTX; }
            set
            {
                if (value == preventTX) return;
                preventTX = value;
                OnPropertyChanged("PreventTX");

                this.Manager.PreventTX(value);
            }
        }
        private bool preventTX = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="WirelessDiagnosticsViewModel"/> class
        /// </summary>
        /// <param name="manager">The device to use</param>
        internal WirelessDiagnosticsViewModel(MiWiManager manager)
        {
            this.ConsoleLines = new ObservableCollection<string>();
            this.Manager = manager;

            // Attach and removal share one handler, because both only refresh the selected
            // beacon's device list.
            this.Manager.LoggerAttached += Manager_LoggerUpdate;
            this.Manager.LoggerRemoved += Manager_LoggerUpdate;

            // Beacons starts with one wrapper for each beacon already known; later changes reach
            // it only through the ListChanged handler below.
            this.Beacons = new ObservableCollection<BeaconViewModel>(manager.NetworkBeacons.Select(i => new BeaconViewModel(i)));
            this.Manager.NetworkBeacons.ListChanged += NetworkBeacons_ListChanged;

            this.GetBeaconsCommand = new RelayCommand(DoGetBeacons);
            // Commands that act on one beacon use BeaconSelected as CanExecute; their handlers
            // dereference SelectedBeacon without a null check and rely on this.
            this.PingBeaconCommand = new RelayCommand(DoPing, BeaconSelected);
            this.BuzzCommand = new RelayCommand(DoBuzz, BeaconSelected);
            this.KillAllCommand = new RelayCommand(DoKillAll);
            this.KillCommand = new RelayCommand(DoKill, BeaconSelected);
            this.GetBeaconCommand = new RelayCommand(DoGetBeacon, BeaconSelected);
            this.TraceCommand = new RelayCommand(DoTrace, BeaconSelected);
            this.LocalPingCommand = new RelayCommand(DoLocalPing, BeaconSelected);
            this.MultiPingCommand = new RelayCommand(DoMultiPing, BeaconSelected);
            this.ResetRoutesCommand = new RelayCommand((o) => { this.Manager.ResetRoutes(); });
            this.ClearConsoleCommand = new RelayCommand((r) => { this.ConsoleLines.Clear(); });
            this.CopyConsoleCommand = new RelayCommand(DoCopyConsole);
            this.ResetMeCommand = new RelayCommand(DoResetMe);
            this.GetMRFDumpCommand = new RelayCommand(DoGetMRFDump);
            this.SetOutputPowerCommand = new RelayCommand(DoSetOutputPower);
        }


        /// <summary>
        /// copies the console lines to the clipboard
        /// </summary>
        /// <param name="a">not used</param>
        private void DoCopyConsole(object a)
        {
            StringBuilder builder = new StringBuilder();
            foreach (var line in ConsoleLines)
            {
                // AppendLine ends every line, including the last, with a newline; an empty console
                // yields an empty string.
                builder.AppendLine(line);
            }

            // Clipboard access needs the UI thread, which is where this command is invoked.
            System.Windows.Clipboard.SetText(builder.ToString());
        }

        /// <summary>
        /// distributes command to manager
        /// </summary>
        /// <param name="o">The arg</param>
        private void DoSetOutputPower(object o)
        {
            // Only this command sends the power level; changing OutputPower alone sends nothing.
            Manager.SetOutputPower(OutputPower);
        }

        /// <summary>
        /// Upon logger attach or removal, updates the connected devices of the selected beacon
        /// </summary>
        /// <param name="a">The device</param>
        private void Manager_LoggerUpdate(Device a)
        {
            if (SelectedBeacon != null)
            {
                SelectedBeacon.UpdateConnectedDevices();
            }
        }

        /// <summary>
        /// Updates list
        /// </summary>
        /// <param name="a">unused</param>
        /// <param name="b">unused</param>
        private void NetworkBeacons_ListChanged(object a, System.ComponentModel.ListChangedEventArgs b)
        {
            // Beacons is only modified on the dispatcher thread. The update is queued, not run
            // inline, so several list changes can queue several updates; each one reconciles the
            // full list, so running it more than once is harmless.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(UpdateBeacons));
        }

        /// <summary>
        /// distributes get beacons command
        /// </summary>
        /// <param name="a">not used</param>
        private void DoGetBeacons(object a)
        {
            // The same two-byte request as DoGetBeacon, broadcast to every node instead of one
            // address.
            Manager.SendMessageByBroadcast(new byte[] { 0x12, 0x4E });
        }
        /// <summary>
        /// distributes get beacon command
        /// </summary>
        /// <param name="a">not used</param>
        private void DoGetBeacon(object a)
        {
            // The two bytes match DoGetBeacons, but here they go only to the selected beacon's
            // short address.
            Manager.SendMessageByShortAddress(SelectedBeacon.Beacon.Address, new byte[] { 0x12, 0x4E });
        }

        /// <summary>
        /// distributes ping command
        /// </summary>
        /// <param name="a">not used</param>
        private void DoPing(object a)
        {
            new Pinger(SelectedBeacon.Beacon.Address, Manager, this.PingReceiptHander).Start();
        }

        /// <summary>
        /// evaluates if beacon selected
        /// </summary>
        /// <param name="a">The object</param>
        /// <returns>Whether or not a beacon is selected</returns>
        private bool BeaconSelected(object a)
        {
            return SelectedBeacon != null;
        }

        /// <summary>
        /// signals completion of ping
        /// </summary>
        /// <param name="a">The pinger</param>
        /// <param name="b">unused</param>
        private void PingReceiptHander(object a, EventArgs b)
        {
            // The sender must be the Pinger started in DoPing; any other sender makes p null, and
            // the next line throws.
            var p = a as Pinger;
            if (p.Succeeded)
            {
                AppendConsoleLine(Properties.WirelessDiagRes.PingReceivedFormat, p.Recipient, p.TransitTime.TotalMilliseconds);
            }
            else
            {
                // On timeout no transit time is reported, only the recipient.
                AppendConsoleLine(Properties.WirelessDiagRes.PingTimedOutFormat, p.Recipient);
            }
        }

        /// <summary>
        /// Gets or sets the buzz time.
        /// </summary>
        /// <value>The buzz time.</value>
        public byte BuzzTime
        {
            get { return buzzTime; }
            set
            {
                if (value == buzzTime) return;
                buzzTime = value;
                OnPropertyChanged("BuzzTime");
            }
        }
        /// <summary>
        /// Default is 120; being a byte, the value sent by DoBuzz ranges from 0 to 255.
        /// </summary>
        private byte buzzTime = 120;

        /// <summary>
        /// distributes buzz
        /// </summary>
        /// <param name="a">The arg</param>
        private void DoBuzz(object a)
        {
            Manager.BuzzRFC101A(SelectedBeacon.Beacon.Address, BuzzTime);
        }

        /// <summary>
        /// distributes kill
        /// </summary>
        /// <param name="a">The arg</param>
        private void DoKill(object a)
        {
            Manager.KillRFC1000(SelectedBeacon.Beacon.Address);
        }

        /// <summary>
        /// distributes kill command
        /// </summary>
        /// <param name="a">not used</param>
        private void DoKillAll(object a)
        {
            Manager.KillAll();
        }

        /// <summary>
        /// distributes reset
        /// </summary>
        /// <param name="a">The arg</param>
        private void DoResetMe(object a)
        {
            Manager.ResetRFC101A();
        }

        /// <summary>
        /// distributes TXM dump
        /// </summary>
        /// <param name="o">The arg</param>
        private void DoGetMRFDump(object o)
        {
            Manager.GetTXMDump();
        }


        /// <summary>
        /// distributes network trace
        /// </summary>
        /// <param name="o">not used</param>
        private void DoTrace(object o)
        {
            // Traces the route from the selected beacon to this manager's own address.
            new TraceRouter(SelectedBeacon.Beacon.Address, Manager.MyAddress, Manager, this.TraceEndHander).Start();
        }

        /// <summary>
        /// handles end of trace router
        /// </summary>
        /// <param name="a">The trace router</param>
        /// <param name="b">unused</param>
        private void TraceEndHander(object a, EventArgs b)
        {
            var t = a as TraceRouter;
            if (t.Succeeded)
            {
                // Hops are numbered from 0 in the order AddressHops returns them.
                int i = 0;
                AppendConsoleLine(Properties.WirelessDiagRes.TracedHopsFormat, t.StartTarget, t.AddressHops.Count);
                foreach (var hop in t.AddressHops)
                {
                    // The index is right-aligned in three characters after three spaces; for
                    // example, hop 12 prints as "    12: " followed by the hop.
                    AppendConsoleLine("   {0, 3}: {1}", i++, hop);
                }
            }
            else
            {
                // Failure reports Recipient, while success reports StartTarget.
                AppendConsoleLine(Properties.WirelessDiagRes.TracerouteTimedOutFormat, t.Recipient);
            }
        }

        /// <summary>
        /// Gets or sets the local ping time
        /// </summary>
        /// <value>The local ping time</value>
        public byte LocalPingTime
        {
            get { return localPingTime; }
            set
            {
                if (value == localPingTime) return;
                localPingTime = value;
                OnPropertyChanged("LocalPingTime");
            }
        }
        private byte localPingTime;

        /// <summary>
        /// distributes command
        /// </summary>
        /// <param name="o">not used</param>
        private void DoLocalPing(object o)
        {
            var outX = new List<byte>();
            outX.Add(0x00);
            outX.Add(0x78);
            // The first two bytes are fixed; the third carries LocalPingTime (0–255, and 0 until
            // it is set).
            outX.Add(LocalPingTime);
            Manager.SendMessageByShortAddress(SelectedBeacon.Beacon.Address, outX);
        }

        /// <summary>
        /// Gets or sets the multi ping count
        /// </summary>
        /// <value>The multi ping count</value>
        public int MultiPingCount
        {
            get { return multiPingCount; }
            set
            {
                if (value == multiPingCount) return;
                multiPingCount = value;
                OnPropertyChanged("MultiPingCount");
            }
        }
        /// <summary>
        /// Default is 1000 pings per run.
        /// </summary>
        private int multiPingCount = 1000;

        /// <summary>
        /// distributes command
        /// </summary>
        /// <param name="o">not used</param>
        private void DoMultiPing(object o)
        {
            // MultiPingCount is read once here; changing it later does not affect a run already
            // started.
            new MultiPinger(SelectedBeacon.Beacon.Address, Manager, MultiPingCompleteHandler, MultiPingCount).Start();
        }

        /// <summary>
        /// handles completion of multi ping
        /// </summary>
        /// <param name="o">The multi pinger</param>
        /// <param name="e">unused</param>
        private void MultiPingCompleteHandler(object o, EventArgs e)
        {
            // Like the other handlers, this assumes the sender is the MultiPinger started in
            // DoMultiPing.
            MultiPinger p = o as MultiPinger;

            AppendConsoleLine(p.GetResultsString());
        }

        /// <summary>
        /// Appends to console
        /// </summary>
        /// <param name="s">The format string</param>
        /// <param name="formatArgs">The format args</param>
        private void AppendConsoleLine(string s, params object[] formatArgs)
        {
            // string.Format throws FormatException if the format names more placeholders than
            // formatArgs supplies.
            AppendConsoleLine(string.Format(s, formatArgs));
        }

        /// <summary>
        /// Appends to console
        /// </summary>
        /// <param name="s">The string to append</param>
        private void AppendConsoleLine(string s)
        {
            // Callbacks from pingers and tracers may run off the UI thread, so the line is queued
            // to the dispatcher. Lines appear in the order they were queued.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => { this.ConsoleLines.Add(s); }));
        }

        /// <summary>
        /// Gets or sets the console lines.
        /// </summary>
        /// <value>The console lines.</value>
        public ObservableCollection<string> ConsoleLines { get; private set; }




        /// <summary>
        /// Updates the beacons.
        /// </summary>
        private void UpdateBeacons()
        {
            // Snapshots the manager's list with ToArray, so changes made to it during the loop do
            // not break enumeration. New beacons are added first and missing ones removed
            // afterwards.
            foreach (var item in Manager.NetworkBeacons.ToArray())
            {
                // A beacon counts as already shown when some BeaconViewModel holds it by ==, so each
                // beacon gets at most one wrapper.
                if (this.Beacons.FirstOrDefault(i => i.Beacon == item) == null)
                {
                    Beacons.Add(new BeaconViewModel(item));
                }
            }

            // Iterates a copy, because removing from Beacons while enumerating it directly would
            // throw.
            foreach (var item in Beacons.ToArray())
            {
                if (!(Manager.NetworkBeacons.Contains(item.Beacon)))
                {
                    Beacons.Remove(item);
                }
            }
        }
    }
}
