/*
 * Shows a wireless mesh network as a graph and records the signal strength of each link between
 * nodes. On construction it queues Init on the thread pool, which broadcasts a request twice,
 * registers BeaconPacketReceived for incoming reports and wires a 10-second refresh timer that the
 * check box turns on or off. Each refresh adds newly seen beacons as nodes, asks every beacon for
 * its links and ages each known link's StaleCount. Incoming reports are moved to the UI thread,
 * where they create or update links; repeat reports on existing links are appended to a per-link
 * CSV file and plotted as an RSSIViewState in Graph.
 */
using CircularDependencyTool;
using VelleNix;
using VelleNix.Communications;
using VelleNix.Communications.MiWi;
using static VelleNix.Device;
using Microsoft.Win32;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Reports;
using LORRIRIA.Reports.Alarms;
using LORRIRIA.Reports.Graph;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace LORRIRIA.Wireless
{
    /// <summary>
    /// Interaction logic for NetworkGraphDisplay.xaml
    /// </summary>
    public partial class NetworkGraphDisplay : UserControl
    {
        #region Variables
        private Graph _netGraph;
        private DispatcherTimer updateTimer = new DispatcherTimer();
        private MiWiManager _manager;

        
        /// <summary>
        /// Per-link plot series, keyed by the "fromID_toID" name that AppendNodeFile also uses as
        /// the CSV file name.
        /// </summary>
        Dictionary<string, RSSIViewState> viewDict;
        #endregion

        #region Constructor
        internal NetworkGraphDisplay(MiWiManager manager)
        {
            InitializeComponent();

            _netGraph = new Graph("NetworkGraph");
            _manager = manager;
            Graph = new MTGraph() { Title = Properties.WirelessDiagRes.RSSIReports };
            viewDict = new Dictionary<string, RSSIViewState>();
            // Init sleeps between broadcasts, so it runs on a pool thread instead of blocking the
            // constructor.
            ThreadPool.QueueUserWorkItem(Init);
            DataContext = _netGraph;
        }
        #endregion
        
        #region get_rfrouter

        // Rx packet received handler
        private void BeaconPacketReceived(object sender, EventArgs e)
        {
            // Handlers may be called off the UI thread, so all graph and plot changes are
            // marshalled to the dispatcher.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                //grab a reference to the packet and grab the source address
                var packet = sender as RxPacket;
                // Bytes 0 to 3 hold the destination address and bytes 4 and 6 are read, so
                // anything shorter than 7 bytes is ignored.
                if (packet == null || packet.Payload == null || packet.Payload.Length < 7)
                    return;
                Node source = _netGraph.Nodes.FirstOrDefault(c => c.ID == packet.Address.ToShortString());
                var dest = new MiWiAddressStruct(BitConverter.ToUInt16(packet.Payload, 0), BitConverter.ToUInt16(packet.Payload, 2));
                DebugOut.WriteFormat(DebugOut.Severity.Verbose, "route {0} {1} hop {2} rssi {3} ", packet.Address, dest, packet.Payload[4], packet.Payload[6]);
                // Reports whose source or destination is not already a graph node are dropped.
                if (source != null)
                {
                    var destNode = _netGraph.Nodes.FirstOrDefault(c => c.ID == dest.ToShortString());
                    //if the destination is part of the network, 
                    if (destNode != null)
                    {
                        var connection = source.NodeDependencies.FirstOrDefault(c => c.Node == destNode);
                        if (connection != null)
                        {
                            // Only an already-known link is written to file; a newly found link is
                            // just added to the graph.
                            connection.RSSI = packet.Payload[4];
                            // Every report resets the link's countdown to StaleCounter.Value, or 0
                            // when that is null; RefreshNodes counts it down.
                            connection.StaleCount = StaleCounter.Value ?? 0;
                            AppendNodeFile(source, destNode, packet.Payload[4]);
                        }
                        else
                            source.NodeDependencies.Add(new NodeDependency(destNode, packet.Payload[4]) { StaleCount = StaleCounter.Value ?? 0 });
                    }
                }
            }));
        }
        private void AppendNodeFile(Node fromNode, Node toNode, byte rssi)
        {
            var now = DateTime.Now;
            // Truncates to the whole minute, so 10:42:37 becomes 10:42:00 and every report in that
            // minute shares one timestamp.
            DateTime tstamp = new DateTime(now.Ticks / TimeSpan.TicksPerMinute * TimeSpan.TicksPerMinute);

            string fileName = string.Format("{0}_{1}", fromNode.ID, toNode.ID);
            // if this fails the program will close. 
            try
            {
                string dir = Preferences.PrefDir;
                string subdir = Path.Combine(dir, "RSSIReports");
                Directory.CreateDirectory(subdir);

                string filepath = Path.Combine(subdir, fileName + ".csv");
                string fileEntry = String.Format("{0},{1}\r\n", tstamp, rssi);
                File.AppendAllText(filepath, fileEntry);
            }
            catch
            { }
         
            RSSIViewState cur = null;
            viewDict.TryGetValue(fileName, out cur);

            // The first report for a pair creates its series and adds it to Graph once; later ones
            // reuse it.
            if (cur == null)
            {
                cur = new RSSIViewState(fileName);
                viewDict.Add(fileName, cur);
                if (Graph != null && Graph.Children != null)
                    Graph.Children.Add(cur);
            }
            // AddPoint ignores a time not later than the last, so a second report in the same
            // minute reaches the CSV but not the plot.
            cur.AddPoint(tstamp, rssi);
        }

        #endregion


        /// <summary>
        /// Holds one RSSIViewState child per link that has been plotted.
        /// </summary>
        public MTGraph Graph { get; private set; }
        private void Init(object nullObj)
        {

            _manager.SendMessageByBroadcast(new byte[] { 0x12, 0x4E}) ;

            System.Threading.Thread.Sleep(500);
            _manager.SendMessageByBroadcast(new byte[] { 0x12, 0x4E });
            System.Threading.Thread.Sleep(500);

            PacketDirection _beaconReceiver = new PacketDirection(BeaconPacketReceived, (MiWiCommands)0x7C);
            _manager.RegisterPacketReceiver(_beaconReceiver);


            // The timer stays disabled here; CheckBox_Checked starts and stops it.
            updateTimer.Tick += updateTimer_Tick;
            updateTimer.Interval = TimeSpan.FromSeconds(10);

        }

        void updateTimer_Tick(object sender, EventArgs e)
        {
            RefreshNodes();
        }

        private void RefreshNodes()
        {
            // x grows by 15 only when a node is added, and starts again at 0 on each refresh.
            int x = 0;
            foreach (var item in _manager.NetworkBeacons)
            {
                if (_netGraph.Nodes.FirstOrDefault(c => c.ID == item.Address.ToShortString()) == null)
                {
                    // Arguments are evaluated left to right, so the first new node gets 0 and 15,
                    // the next 15 and 30.
                    _netGraph.Nodes.Add(new Node(item.Address.ToShortString(), x, x += 15) { Tag = item });
                }
            }
            // Walks a copy of the beacon list, sending each beacon a request and pausing 50 ms
            // before the next.
            foreach (var beacon in _manager.NetworkBeacons.ToArray())
            {
                _manager.SendMessageByShortAddress(beacon.Address, new byte[] { 0x00, 0x7B });
                System.Threading.Thread.Sleep(50);
            }
            
            foreach (var nodeDependency in _netGraph.Nodes.SelectMany(a => a.NodeDependencies))
            {
                // Every link loses one per refresh; only a new report for it raises the count
                // again.
                nodeDependency.StaleCount--;
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            RefreshNodes();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // Sends the same broadcast that Init sends.
            _manager.SendMessageByBroadcast(new byte[] { 0x12, 0x4E } );
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            try
            {
                OpenFileDialog dialog = new OpenFileDialog();
                // Restricts the dialog to the listed image extensions.
                dialog.Filter = Properties.Resources.ImageFilesFileFormatDesc + @"|*.jpg;*.jpeg;*.png;*.bmp;*.bitmap";

                if (dialog.ShowDialog().GetValueOrDefault())
                {
                    BkgImg.Source = new BitmapImage(new Uri(dialog.FileName));
                    BkgImg.Stretch = Stretch.Uniform;
                }
            }
            catch (Exception ex)
            {
                // Critical exceptions are rethrown; any other error only shows its message.
                if (Utils.IsCriticalException(ex))
                    throw;

                MessageBox.Show(ex.Message);
            }
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // An unset check state counts as unchecked and stops the timer.
            updateTimer.IsEnabled = (sender as CheckBox).IsChecked.GetValueOrDefault();
        }

    }

    /// <summary>
    /// One plotted RSSI series for a single link, holding readings in time order with matching
    /// value and time lists.
    /// </summary>
    public class RSSIViewState : LORRIRIA.Reports.DSViewStates.ViewStateBase
    {

        IteratorHelper<ReadingStatus> _statusHelper;
        List<DateTime> _times = new List<DateTime>();
        Dictionary<int, ReadingStatus> status = new Dictionary<int, ReadingStatus>();
        IList<AlarmTypes> _alarms = new List<AlarmTypes>();
        public RSSIViewState(string title)
        {
            Title = title;
            ViewBaseUnit = Unit = VelleNix.Units.Pulse.Instance;
            ValueStringFormat = "#,#.#";
            Resolution = 1F;
            Precision = 0;
        }
        public void AddPoint(DateTime time, byte RSSI)
        {
            // Only strictly later times are added, keeping _times ascending and the same length as
            // _values.
            if (_times.Count == 0 || _times.Last() < time)
            {
                if(_values== null)
                {
                    PrepareValues();
                }
                _values.Add(new DBox(RSSI));
                _times.Add(time);
                UpdateRange(_values.Last());
            }
        }
        public override IList<DateTime> Time
        {
            get
            {
                return _times;
            }
        }

        public override IList<ReadingStatus> Status
        {
            get
            {
                if (_statusHelper == null)
                    _statusHelper = new IteratorHelper<ReadingStatus>(status, GetSetLength);
                return _statusHelper;
            }
        }

        public override IList<AlarmTypes> Alarms
        {
            get
            {
                return _alarms;
            }
        }


        private int GetSetLength()
        {
            return _values.Count;
        }

        protected override void PrepareValues()
        {
            _values = new System.Collections.ObjectModel.Collection<DBox>();
        }

        /// <summary>
        /// Any unit change is accepted, and OnUnitChanged does nothing.
        /// </summary>
        protected override bool ValidateUnit(VelleNix.Units.Unit newUnit)
        {
            // all changes are valid for this.
            return true;
        }

        protected override void OnUnitChanged() { }

        public override string ChannelHeaderText
        {
            get
            {
                return "RSSIReports";
            }
        }

        protected override void GetAnnotations()
        {
        }
    }
}
