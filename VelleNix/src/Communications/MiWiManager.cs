#region Using

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading;

using VelleNix.Communications.MiWi;
using VelleNix.Configuration;
using VelleNix.Properties;
using SyleLio.Extensions;

#endregion Using

namespace VelleNix.Communications
{
    /// <summary>
    /// Contains multiple instances of <see cref="DeviceManagerBase"/> and controls the communications state.
    /// </summary>
    internal class MiWiManager : DeviceProviderBase
    {
        #region Constants

        private const int MAC = 0xACE348;
        private const int MAX_CONCURRENT_SEND_REQUESTS = 20;

        private const int MAX_MIWI_PACKET_SIZE = 96;

        private const int MAX_NETWORK_BEACON_CLOCKJITTER = 5; // Seconds
        private const int NETWORK_BEACON_REMOVAL_TIMEOUT = 3600 * 24; // Seconds

        private const int CLOCK_REQUEST_WAIT_INTERVAL = 5;   // Seconds
        private const int CLOCK_SET_DENIAL_RETRY_INTERVAL = 900;    // Seconds

        private const double CLOCK_RECAL_ACCURACY_THRESHOLD = 3; // 3 Seconds of Clock Accuracy

        private const int ALIVE_TIMER_INTERVAL_SECONDS = 5;
        private const int LOGGER_TIMER_INTERVAL_SECONDS = 1;
        private const int MASTER_TIMER_INTERVAL_MILLISECONDS = 1000;

        /// <summary>
        /// A Logger that hasn't been connected to for this amount of seconds will be removed.
        /// </summary>
        internal const int UNOWNED_LOGGER_TIMEOUT_SECONDS = 610;

        public const int MIN_WIRELESS_PING_RATE = 5;
        public const int MAX_WIRELESS_PING_RATE = 60;

        #endregion

        #region Member variables

        /// <summary>
        /// Debug Text
        /// </summary>
        private string _DebugText;
        /// <summary>
        /// Set once this device's network address has been reported.
        /// </summary>
        private bool _MyAddressValid;
        /// <summary>
        /// The network time reported by the board.
        /// </summary>
        private SystemTimeConfigParameter _SystemTime;
        /// <summary>
        /// Timer driving the periodic tasks.
        /// </summary>
        private Timer _MasterTimer;
        private int AliveTimer;
        private int _LoggerTimer;
        private float _DutyCycle;
        private bool _SetClockTimerActive;
        private int _SetClockTimer;
        private DateTime _NextClockSetAllowed;
        private byte _SequenceNumber;
        /// <summary>
        /// Mutex used to block calls to be processed.
        /// </summary>
        private readonly Mutex ProcessMutex = new Mutex();
        /// <summary>
        /// Object used for generating CRC bytes for commands.
        /// </summary>
        private readonly CRCGenerator CRC = new CRCGenerator(CRCGenerator.CRCType.CCITT);
        /// <summary>
        /// Bytes that were read from the device.
        /// </summary>
        private readonly IncomingList mlstbyteIncoming = new IncomingList();
        /// <summary>
        /// Cache of configs for loggers that we haven't seen before
        /// </summary>
        private readonly Dictionary<ulong, byte[]> _configCache = new Dictionary<ulong, byte[]>();

        /// <summary>
        /// The command set which is used to communicate with the miwi.
        /// </summary>
        private readonly CommandRFC101A mCommandSet = new CommandRFC101A();

        /// <summary>
        /// Structure of bytes pertaining to the board's system-time.
        /// </summary>
        private readonly byte[] mabytSystemTime = new Byte[4];


        private object lockObj = new object();

        /// <summary>
        /// Contains a list of <see cref="PacketDirection"/> which are registered to receive RF packets.
        /// </summary>
        private readonly Dictionary<PacketReceivedEvent, PacketDirection> PacketReceivers = new Dictionary<PacketReceivedEvent, PacketDirection>();

        #endregion Member variables

        #region Constructors

        /// <summary>
        /// Initializes an instance of the MiWiManager class.
        /// </summary>
        internal MiWiManager(CommStream csIO, IDeviceProviderExceptionEventHandler onStreamException)
            : base(csIO)
        {
            try
            {
                NetworkBeacons = new BeaconList(CommManager.SyncToken);

                ExceptionThrown += onStreamException;

                // The first tick comes after 100 ms and runs once. Later ticks are scheduled by
                // the callback itself.
                _MasterTimer = new Timer(MasterTimerCallBack, null, 100, Timeout.Infinite);

                this._SystemTime = new SystemTimeConfigParameter(0);

                // Enumerate the revisions we know about (On this date.)
                SupportedRevisions = new ModelInformation.SupportedRevisions();
                SupportedRevisions.Add(new ModelInformation.SupportedRevision(1, 2, RevisionLetter.C));
                SupportedRevisions.Add(new ModelInformation.SupportedRevision(2, 0, RevisionLetter.A));
                SupportedRevisions.Add(new ModelInformation.SupportedRevision(3, 0, RevisionLetter.A));
                SupportedRevisions.Add(new ModelInformation.SupportedRevision(4, 0, RevisionLetter.A));

                InitMiWiCOM(csIO);

                Enabled = true; // Start the MiWi.

                UpdateMyNetworkInfo();
            }
            catch (MiWiException)
            {
                Dispose();
                throw;
            }
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Debug text used for debugging MiWi.
        /// </summary>
        public String DebugText
        {
            get { return this._DebugText; }
            set { this._DebugText = value; }
        }

        /// <summary>
        /// The last MiWi Network revision packet sent.
        /// </summary>
        internal ModelRevision MyRevision { get; private set; }

        /// <summary>
        /// Returns the role of this device in the Network.
        /// </summary>
        internal MiWi.Role MyRole { get; private set; }

        #endregion

        #region Events

        /// <summary>
        /// Occurs when a RSSI Packet is received.
        /// </summary>
        public event EventHandler<RSSIDataReceivedEventArgs> RSSIPacketReceived;

        #endregion

        #region Internal Properties

        /// <summary>
        /// Sequence number of the application, Increments on each transmit.
        /// </summary>
        private byte SequenceNumber
        {
            get
            {
                // Reading wraps the stored value into 0-127. `SequenceNumber++` reads the wrapped
                // value and stores it plus one. After 127 the next read gives 0, because the
                // stored 128 is wrapped on read.
                _SequenceNumber %= 128;
                return _SequenceNumber;
            }
            set
            { _SequenceNumber = value; }
        }

        /// <summary>
        /// Gets a list of the attached and previously attached devices
        /// </summary>
        internal ReadOnlyCollection<MiWiDevice> Devices
        {
            get
            {
                lock (_attachedDevices)
                {
                    // Returns a snapshot copy taken under the lock, so callers can enumerate it
                    // while devices are being added or removed.
                    return new ReadOnlyCollection<MiWiDevice>(_attachedDevices.Values.OfType<MiWiDevice>().ToList());
                }
            }
        }

        /// <summary>
        /// Contains a list of the network in radio-range.
        /// </summary>
        public BeaconList NetworkBeacons { get; private set; }

        /// <summary>
        /// Contains information about the computer's address in the miwi network.
        /// </summary>
        public MiWiAddressStruct MyAddress { get; private set; }

        /// <summary>
        /// The time of the network.
        /// </summary>
        internal DateTime NetworkTime
        {
            get { return _SystemTime.Value; }
        }

        /// <summary>
        /// The duty cycle of the network.
        /// </summary>
        internal float DutyCycle
        {
            get { return _DutyCycle; }
        }

        /// <summary>
        /// Returns the default wireless ping rate
        /// </summary>
        internal static ushort DefaultWirelessUpdateInterval { get; set; } = 10;

        /// <summary>
        /// Gets the <see cref="ModelInformation.SupportedRevisions">supported revisions</see> of the RFC1000 Evaluation Board
        /// </summary>
        internal ModelInformation.SupportedRevisions SupportedRevisions { get; private set; }

        #endregion Internal Properties

        #region Public Methods

        /// <summary>
        /// Defines the operations to initialize the stream
        /// </summary>
        /// <param name="csIO">The IO stream to use</param>
        private void InitMiWiCOM(CommStream csIO)
        {
            //  Adjust the baudrate
            _stream.BaudRate = eBaudRates.br500000;

            //  Listen for data received on the COM channel.
            _stream.Changed += RFC101ADataReceived;

            //  Enable the CRC generator.
            _stream.CRC = this.CRC;

            //  Open the device stream (COM port or a device VID/PID)
            _stream.Open();
        }

        /// <summary>
        /// Gets any useful information about this MiWiManager.
        /// </summary>
        public override string ToString()
        {
            return MyAddress.ToString() + ", " + MyRevision.ToString() + ", " + DutyCycle.ToString("0.00%");
        }

        /// <summary>
        /// Releases the resources used by the MiWiManager class.
        /// </summary>
        public override void Dispose()
        {
            Timer MT = _MasterTimer;
            if (MT != null)
            {
                // The timer is stopped before disposal. The callback reads the field and skips
                // re-arming once it is null.
                MT.Change(Timeout.Infinite, Timeout.Infinite);
                MT.Dispose();
            }
            _MasterTimer = null;

            base.Dispose();
        }

        #endregion

        #region Timer

        /// <summary>
        /// Master timer handler.
        /// </summary>
        private void MasterTimerCallBack(object o)
        {
            // The timer is one-shot and is re-armed only after all four tasks finish, so callbacks
            // never overlap. The *_SECONDS counters in the tasks count these roughly one-second
            // cycles. If any task throws, the exception is reported and the timer is still
            // re-armed.
            try
            {
                ServiceAliveTimer();
                ProcessSendQueue();
                ServiceLoggerTimer();
                ServiceClockSetTimer();
            }
            catch (Exception ex)
            {
                OnExceptionThrown(ex);
            }
            finally
            {
                try
                {
                    Timer MT = _MasterTimer;
                    MT?.Change(MASTER_TIMER_INTERVAL_MILLISECONDS, Timeout.Infinite);
                }
                catch (ObjectDisposedException) { }
            }
        }

        /// <summary>
        /// Determines when to request access to a logger for downloading.
        /// </summary>
        private void ServiceLoggerTimer()
        {
            int Time = 0;

            Time = ++_LoggerTimer;

            if (Time >= LOGGER_TIMER_INTERVAL_SECONDS)
            {
                _LoggerTimer = 0;

                lock (_attachedDevices)
                {
                    // A copy of the collection is iterated, so device tasks cannot invalidate the
                    // enumeration. With an interval of 1, this runs on every master tick.
                    foreach (MiWiDevice device in _attachedDevices.Values.ToArray())
                        device.ProcessLoggerTimeTasks();
                }
            }
        }

        /// <summary>
        /// Sends an ALIVE message indicating that this device is online.
        /// </summary>
        private void ServiceAliveTimer()
        {
            int Time = default(int);

            Time = ++AliveTimer;

            if (Time >= ALIVE_TIMER_INTERVAL_SECONDS)
            {
                AliveTimer = 0;

                // Every fifth tick this requests fresh network info, which also drives the
                // clock-drift check, and drops stale beacons.
                UpdateMyNetworkInfo();   // Update statistics.
                ClearExpiredBeacons();
            }
        }

        private void ProcessSendQueue()
        {
            int OutstandingPackets = 0;
            List<MiWiDevice> PollingOrder = new List<MiWiDevice>();

            lock (_attachedDevices)
            {

                foreach (var device in _attachedDevices.Values.ToArray())
                {
                    MiWiDevice Device = (MiWiDevice)device;

                    // Devices that are not suspended count as already having a send in flight
                    // toward the MAX_CONCURRENT_SEND_REQUESTS limit.
                    if (Device.PacketSendSuspended == false)
                        OutstandingPackets++;
                    else if (!Device.SendQueueEmpty && Device.TimeToNextContact >= 1)
                    {
                        PollingOrder.Add(Device);
                        DebugOut.WriteFormat("Time to Next Contact Added", "Device {0} {1}", Device.SerialNumber, Device.MyAddress);

                    }
                }

                // Candidates are unsuspended soonest-contact first, so when the limit of 20 is
                // reached, the devices expected latest are the ones left waiting for a later tick.
                PollingOrder.Sort((MiWiDevice b, MiWiDevice c) =>
                {
                    return b.TimeToNextContact.CompareTo(c.TimeToNextContact);
                });

                foreach (MiWiDevice d in PollingOrder)
                {
                    // Returning here leaves the lock and ends this tick. The remaining candidates
                    // stay suspended until a later master timer cycle.
                    if (OutstandingPackets >= MAX_CONCURRENT_SEND_REQUESTS)
                        return;

                    if (d.SendQueueEmpty == false && d.PacketSendSuspended == true)
                    {
                        d.PacketSendSuspended = false;
                        OutstandingPackets++;
                    }
                }
            }
        }

        #endregion Timer

        #region Packet Receiver Management

        internal void RegisterPacketReceiver(PacketDirection p)
        {
            if (!PacketReceivers.ContainsKey(p.PacketReceived))
                PacketReceivers.Add(p.PacketReceived, p);
        }

        internal void DeRegisterPacketReceiver(PacketReceivedEvent e)
        {
            if (PacketReceivers.ContainsKey(e))
                PacketReceivers.Remove(e);
        }

        #endregion Packet Receiver Management

        #region Radio (RFC1000/MiWi) Processing

        /// <summary>
        /// Event handler for when data is received on the COM channel.
        /// </summary>
        private void RFC101ADataReceived(object o, EventArgs e)
        {
            try
            {
                // While disabled, incoming bytes are still read from the stream but discarded
                // instead of parsed.
                if (!Enabled)
                {
                    _stream.ReadData();
                    return;
                }

                mlstbyteIncoming.AddRange(_stream.ReadData());

                // This is a non-blocking try. If another thread is already parsing, the new bytes
                // were appended above and stay in the incoming list for the running loop or the
                // next receive event.
                if (ProcessMutex.WaitOne(0))
                {
                    // We were able to gain entry.

                    try { ProcessRxDataStream(); }
                    finally { ProcessMutex.ReleaseMutex(); }
                }
                else
                {
                    // Another command currently has the lock! Ignore this command.
                    DebugOut.WriteLine("Debug", "Process Mutex - Another command currently has the lock! this command has been ignored!");
                }
            }
            catch (InterfaceException ex1)
            {
                OnExceptionThrown(ex1);
                return;
            }
            catch (MiWiException ex2)
            {
                OnExceptionThrown(ex2);
            }
        }

        /// <summary>
        /// Parses the data that has been received and currently stored in the Incoming List.
        /// </summary>
        private void ProcessRxDataStream()
        {
            while (true)
            {
                // Stops at fewer than two bytes because the length byte must be present before the
                // frame size can be known. The remaining bytes stay buffered for the next receive
                // event.
                if (mlstbyteIncoming.Count < 2) break;

                // Any byte that is not the 0xFA prefix is discarded, which resyncs the stream
                // after noise or a partial frame.
                if (mlstbyteIncoming[0] != 0xFA)
                {
                    DebugTextRX("Prefix mismatch", new object[] { mlstbyteIncoming[0] });
                    mlstbyteIncoming.RemoveAt(0);
                    continue;
                }

                // Frame layout is 0xFA, a length byte, the body, then the CRC. The length byte
                // counts itself, the body and the CRC but not the prefix, so a length of 10 needs
                // 11 buffered bytes before parsing can go on.
                if (mlstbyteIncoming.Count < mlstbyteIncoming[1] + 1)
                    break;

                mlstbyteIncoming.RemoveAt(0);   // Remove the prefix word.

                // A zero length byte is dropped on its own, so the loop keeps advancing instead of
                // handling an empty frame.
                if (mlstbyteIncoming[0] == 0)
                {
                    mlstbyteIncoming.RemoveAt(0);
                    continue;
                }

                if (CRC.Test(mlstbyteIncoming.Bytes, mlstbyteIncoming[0]) == false)
                {
                    // On a CRC failure only the length byte is dropped. The loop then discards
                    // bytes one at a time until it finds the next 0xFA, which recovers framing
                    // from inside a corrupt frame.
                    mlstbyteIncoming.RemoveAt(0);
                    DebugTextRX("CRC Failed");
                    continue;
                }

                // The body is the length minus the length byte and the CRC. With a length of 10
                // and a 2-byte CRC, 7 bytes are copied, starting just after the length byte.
                byte[] PacketBytes = new byte[mlstbyteIncoming[0] - 1 - CRC.Length];
                mlstbyteIncoming.CopyTo(1, PacketBytes);
                // Drops the whole frame (length byte, body and CRC) so that the next frame starts
                // at index 0.
                mlstbyteIncoming.RemoveRange(mlstbyteIncoming[0]);
                ProcessReceivedPacket(PacketBytes);
            }
        }

        /// <summary>
        /// Takes in a buffer of received bytes and determines how to continue processing.
        /// Packets with an MiWi message will be processed in the background on a worker thread.
        /// </summary>
        private void ProcessReceivedPacket(byte[] PacketBytes)
        {
            switch ((enumPacketCommands)PacketBytes[0])
            {
                case enumPacketCommands.StatusControlMessage:
                    ProcessRFC1000ControlMessage(PacketBytes);
                    break;

                case enumPacketCommands.MiWiMessage:
                    {
                        try
                        {
                            // MiWi packets are parsed on the thread pool, so handlers and the
                            // device updates they trigger run concurrently with the receive
                            // thread. IndexOutOfRangeException from building the RxPacket is
                            // caught here as a bad fragment.
                            ThreadPool.QueueUserWorkItem(ParseMiWiPacket, new RxPacket(PacketBytes));
                        }
                        catch (IndexOutOfRangeException)
                        {
                            DebugTextRX("Bad packet fragment!");
                        }
                    }
                    break;

                case enumPacketCommands.DebugMessage:
                    ProcessDebugMessage(PacketBytes);
                    break;

                case enumPacketCommands.MRFDump:
                    // The dump is logged as bytes 1-64 and 65-112.
                    string m0 = PacketBytes.Skip(1).Take(64).ToDebugString16W();
                    string m1 = PacketBytes.Skip(65).Take(48).ToDebugString16W();
                    DebugOut.WriteLine("Debug", m0);
                    DebugOut.WriteLine("Debug", m1);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Takes a fragment containing a MiWi Packet and breaks it down.
        /// </summary>
        /// <param name="o">The received <see cref="RxPacket"/>.</param>
        private void ParseMiWiPacket(object o)
        {
            RxPacket pkt = o as RxPacket;

            if (pkt == null) return;
            try
            {
                if (pkt.Failed)
                {
                    DebugTextRX("MiWi Packet from device: {0} resulted in an error processing packet! opertion: {1} error: {2}",
                        pkt.Address, pkt.Command, pkt.FailureReason.GetDescription());
                    return;
                }

                bool HasBeenHandled = false;

                lock (PacketReceivers)
                {

                    foreach (PacketDirection dir in PacketReceivers.Values.ToArray())
                        HasBeenHandled |= dir.CheckPacket(pkt);

                }
                if (HasBeenHandled) return;

                switch (pkt.Command)
                {
                    case MiWiCommands.RFC1000_BEACON:
                        ProcessPacketNetworkBeacon(pkt);
                        break;

                    case MiWiCommands.REPORT_ANNOUNCE_LOGGER:
                        ProcessPacketLoggerAnnounce(pkt);
                        break;

                    case MiWiCommands.REPORT_TARGETED_XMISSION:
                        ProcessPacketTargetedXmission(pkt);
                        break;

                    case MiWiCommands.ROUTER_PING:
                        {
                            // The reply goes out before the device lookup, so routers that are not
                            // attached also get an answer.
                            SendMessageByShortAddress(pkt.Address, new byte[] { 0x12, 0x71, 0x01 });
                            MiWiDevice d = GetDeviceByLongAddress(pkt.Address.LongAddress);
                            if (d != null)
                                DebugTextRX("ROUTER_PING: {0} - {1}", d.SerialNumber, pkt.Address);
                            else
                                DebugTextRX("ROUTER_PING: Unknown Device - {0}", pkt.Address);
                        }
                        break;

                    case MiWiCommands.WHOIS_RESPONSE:
                        DebugTextRX("WHOIS_RESPONSE: {0}", pkt.Address, pkt.Address);
                        break;

                    case MiWiCommands.APPLAYER_CLOCKSET_RESPONSE:
                        ProcessClockSetResponse(pkt);
                        break;

                    case MiWiCommands.APPLAYER_CLOCKSET_REQUEST:
                        ProcessClockSetRequest(pkt);
                        break;

                    case MiWiCommands.REPORT_HWPONG:
                        NetworkBeacons.ProcessRSSI(pkt);
                        break;

                    case MiWiCommands.NEIGHBOR_PING_RESPONSE:
                        {
                            // Reads payload bytes 0-3 as two 16-bit values, byte 4 as distance and
                            // byte 6 as RSSI. A payload shorter than 7 bytes ends in the
                            // IndexOutOfRangeException handler below.
                            MiWiAddressStruct NeighborLink = new MiWiAddressStruct(BitConverter.ToUInt16(pkt.Payload, 0), BitConverter.ToUInt16(pkt.Payload, 2));
                            DebugTextRX("NEIGHBOR_PING_RESPONSE: {0} - {1}, {2} meters away. Incoming RSSI: {3:d2}", pkt.Address, NeighborLink, pkt.Payload[4], pkt.Payload[6]);
                        }
                        break;

                    case MiWiCommands.REPORT_DEBUG_MESSAGE:
                        // The last two payload bytes are excluded from the text.
                        String s = Encoding.ASCII.GetString(pkt.Payload, 0, pkt.Payload.Length - 2);
                        DebugTextRX("{0} - {1}: [{2}]", DateTime.Now.ToLongTimeString(), pkt.Address, s);
                        break;

                    case MiWiCommands.REPORT_TYPE_USER:
                        DebugTextRX("UserRX: " + pkt.Address.ToString() + ": " + Encoding.ASCII.GetString(pkt.Payload, 0, pkt.Payload.Length));
                        break;

                    default:
                        if (HasBeenHandled == false)
                            DebugTextRX("UNPROCESSED PACKET");
                        break;
                }
            }
            catch (IndexOutOfRangeException ex)
            {
                DebugTextRX("Error, can't parse packet, {0}, {1}, {2}", pkt.Command, pkt.Address, ex.Message);
            }
            catch (Exception ex)
            {
                // Critical exceptions are rethrown from this thread-pool callback. All others are
                // only logged, so a parse failure drops only that packet.
                if (Utils.IsCriticalException(ex))
                    throw;

                DebugTextRX("Unexpected error processing MiWi Packet {0}", ex.Message);
            }
        }

        #region Targeted Transmission

        /// <summary>
        /// Process a message directly transmitted from a child-device.
        /// </summary>
        /// <param name="Packet">The packet to process.</param>
        private void ProcessPacketTargetedXmission(RxPacket Packet)
        {
            MiWiDevice Device1 = GetDeviceByLongAddress(Packet.Address.LongAddress);
            if (Device1 == null)
            {
                // For a device that is not attached, a payload starting with 'F' is logged as
                // text. The text skips the 'F' and the last two bytes, hence Length - 3.
                if (Packet.Payload[0] == 'F')
                {
                    string s = Encoding.ASCII.GetString(Packet.Payload, 1, Packet.Payload.Length - 3);
                    DebugTextRX("{0} - {1}: [{2}]", DateTime.Now.ToLongTimeString(), Packet.Address, s);
                }
                return;
            }
            UpdateDeviceShortAddress(Device1, Packet.Address);
            Device1.AddIncomingPacket(Packet);
        }

        #endregion

        /// <summary>
        /// Announcement from a child-device.
        /// </summary>
        private void ProcessPacketLoggerAnnounce(RxPacket pkt)
        {
            // Extract the unique-id of the transmitter
            if ((pkt.Address.LongAddress >> 40) != MAC)
            {
                DebugTextRX("LOGGER_ANNOUNCE: Invalid MAC: {0}", pkt.Address);
                return;
            }

            MiWiDevice tTarget = null;

            // Announce payload: byte 0 is the ACK value, bytes 1-16 are model information and byte
            // 17 onward is the endpoint address. Blocks at 29 (12 bytes), 41 (6 bytes) and 47 (12
            // bytes) are passed to ProcessWirelessPing.
            byte[] ModelInfoBytes = new byte[16];
            Array.Copy(pkt.Payload, 1, ModelInfoBytes, 0, 16);
            ModelInformation ModelInfo = ModelInformation.ParseModelInformation(ModelInfoBytes);

            bool AddedNew;
            tTarget = AddOrUpdateLogger(pkt.Address, ModelInfo, out AddedNew);
            // Null means the model is unsupported; that exception has already been reported by
            // AddOrUpdateLogger.
            if (tTarget == null) // The logger could not be created.
                return;

            // Save properties from this packet.
            tTarget.MyEndPointAddress = new MiWiAddressStruct(pkt.Payload, 17);

            tTarget.ProcessWirelessPing(pkt.Payload, 29, 0, 12);
            tTarget.ProcessWirelessPing(pkt.Payload, 41, 120, 6);
            tTarget.ProcessWirelessPing(pkt.Payload, 47, 72, 12);

            tTarget.ProcessDebugInfo(pkt.Payload);
            DebugOut.WriteLine("LOGGER_ANNOUNCE", tTarget.SerialNumber + ", " + tTarget.MyAddress.ToShortString() + ", " + tTarget.MyEndPointAddress.ToString()
                + ", " + tTarget.WirelessStatus.ToString().Replace('\r', ',').Replace('\n', ' ') + ", " + tTarget.GetDebugInfo());

            tTarget.UpdateConfigurationParameters();

            tTarget.ReceiveACK(pkt.Payload[0]);

            if (tTarget.BelongsTo == AccessLevel.ReadWrite)
            {
                // For a logger owned read-write, an endpoint that differs from this board's short
                // address makes this manager drop the queued commands and claim the logger again.
                if (tTarget.MyEndPointAddress.ShortsEqual(MyAddress) == false)
                {
                    DebugTextRX("Logger reporting incorrect endpoint: {0} - {1}, {2}, we are {3}", tTarget.SerialNumber, tTarget.MyAddress, tTarget.MyEndPointAddress, MyAddress);
                    tTarget.PurgeSendQueue();
                    tTarget.Claim();
                }

                if (tTarget.UpdatedConfiguration == false && tTarget.IsBusy == false)
                    tTarget.UpdateConfiguration();
            }

            // The attached event is raised only for loggers created by this announce, after their
            // fields have been filled from the packet.
            if (AddedNew)
                OnLoggerAttached(tTarget);
        }

        private void ClearExpiredBeacons()
        {
            // Expired beacons are collected first because removing them while enumerating
            // NetworkBeacons would invalidate the enumeration.
            BeaconList Clone = new BeaconList();
            lock (NetworkBeacons)
            {
                // NETWORK_BEACON_REMOVAL_TIMEOUT is 86400 seconds, so a beacon is removed after a
                // day without contact.
                foreach (RFC1000Beacon b in NetworkBeacons.Where(b => b.SecondsSinceLastContact > NETWORK_BEACON_REMOVAL_TIMEOUT))
                    Clone.Add(b);
                foreach (RFC1000Beacon b in Clone)
                    NetworkBeacons.Remove(b);
            }
        }

        /// <summary>
        /// Processes new network beacons.
        /// </summary>
        private void ProcessPacketNetworkBeacon(RxPacket pkt)
        {
            lock (NetworkBeacons)
            {
                NetworkBeacons.ProcessBeacon(pkt);

                // Ping the beacon.
                if (pkt.Address.LongAddress != MyAddress.LongAddress)
                    Ping(pkt.Address);

                // See if we need to adjust the clock.
                if (NetworkBeacons.Get(pkt.Address.LongAddress).ClockJitter.TotalSeconds > MAX_NETWORK_BEACON_CLOCKJITTER)
                {
                    DebugTextRX("ClockJitter exceeds maximum! {0}", pkt.Address);
                    SetSystemTime();
                }
            }
        }

        /// <summary>
        /// Processes messages from the RFC1000 itself that are not MiWi packets.
        /// </summary>
        /// <param name="Packet">The received packet bytes.</param>
        private void ProcessRFC1000ControlMessage(byte[] Packet)
        {
            switch (Packet[1])
            {
                case 0x72: // 'r'
                    ProcessNetworkInfo(Packet);
                    break;

                case 0x53: // 'S'
                    EventHandler<RSSIDataReceivedEventArgs> h = RSSIPacketReceived;
                    if (h != null)
                        h.Invoke(this, new RSSIDataReceivedEventArgs(Packet.Skip(2)));
                    break;
            }
        }

        private void ProcessDebugMessage(byte[] PacketBytes)
        {
            string s = Encoding.ASCII.GetString(PacketBytes, 1, PacketBytes.Length - 1);
            DebugTextRX("{0}: {1}", DateTime.Now, s);
        }

        /// <summary>
        /// Process a message containing the board's network information.
        /// </summary>
        /// <param name="Payload">The received network information.</param>
        private void ProcessNetworkInfo(byte[] Payload)
        {
            /*
                02      Firmware Revision Letter
                03      Firmware Minor Version
                04      Firmware Major Version
                06-07   MAC PanID
                08-09   MAC ShortAddress
                10-17   MAC LongAddress
                18      MAC BoardRole
                19-22   SystemTime
                23-26   Duty cycle (percent packet tx time verses total airtime)
             */

            if (Payload.Length < 27)
            {
                _MyAddressValid = true;
                Enabled = false;

                throw new MiWiRFC1000VersionException(ExceptionsRes.InvalidRFC1000FirmwareVersion);
            }

            MyRevision = new ModelRevision(Payload[4], Payload[3], (RevisionLetter)Payload[2]);

            if (!SupportedRevisions.Supports(MyRevision))
            {
                _MyAddressValid = true;
                Enabled = false;

                throw new MiWiRFC1000VersionException(ExceptionsRes.RFCFirmwareRevisionIsNotSupported);
            }

            MyAddress = new MiWiAddressStruct(Payload, 6);
            _MyAddressValid = true;

            // The role is taken from bits 3-4 of the board-role byte. Example: 0x18 gives role 3.
            MyRole = (MiWi.Role)((Payload[18] >> 0x03) & 0x03);

            // The board time is copied into a fixed 4-byte buffer, and the local clock is checked
            // against it on every network-info reply.
            Array.Copy(Payload, 19, mabytSystemTime, 0, 4);
            _SystemTime.Update(mabytSystemTime);
            ValidateSystemTime();

            _DutyCycle = BitConverter.ToSingle(Payload, 23) * 100;
        }

        #endregion

        #region Clock Synchronization

        /// <summary>
        /// Requests an update of the network info from the RFC1000.
        /// </summary>
        private void UpdateMyNetworkInfo()
        {
            try
            {
                // Interface errors are ignored, so a failed request is simply retried on the next
                // alive interval.
                _stream.SendCommandCollectResponse(mCommandSet.GetMyNetworkInfo());
            }
            catch (InterfaceException) { }
        }

        /// <summary>
        /// Determines if we need to re-sync the clock, sends SET CLOCK if we need it.
        /// </summary>
        private void ValidateSystemTime()
        {
            // Re-syncs only when the network time differs from UTC by more than 3 seconds in
            // either direction. Example: network 10:00:04 against UTC 10:00:00 gives 4 > 3, so a
            // clock set is sent.
            if (Math.Abs((NetworkTime - DateTime.UtcNow).TotalSeconds) > CLOCK_RECAL_ACCURACY_THRESHOLD) SetSystemTime();
        }

        /// <summary>
        /// Backend to the App Layer SET WIRELESS CLOCK command, sets the time of the network.
        /// </summary>
        private void SetSystemTime()
        {
            // A set is sent only when no earlier request is pending and the hold-off after the
            // last confirmed set has passed. Otherwise the call does nothing.
            if (DateTime.UtcNow > _NextClockSetAllowed && _SetClockTimerActive == false)
            {
                DebugTextRX("SetSystemTime");
                // Broadcast body: 0x12 0x10 followed by this board's 8-byte long address.
                byte[] Message = new byte[2 + 8];
                Message[0] = 0x12;  // Message Type
                Message[1] = 0x10;  // Command Code

                MyAddress.LongAddressBytes.CopyTo(Message, 2);

                SendMessageByBroadcast(Message);

                _SetClockTimer = 0;
                _SetClockTimerActive = true;
                return;
            }
        }

        /// <summary>
        /// Services a user implementation of a timeout on the set clock event.
        /// </summary>
        private void ServiceClockSetTimer()
        {
            if (_SetClockTimerActive)
            {
                int Time = ++_SetClockTimer;

                // Ticks once per master cycle. On the sixth tick without a response, the clock is
                // written locally and the hold-off is cleared, so the next jitter or drift check
                // can broadcast again at once.
                if (Time > 5)
                {
                    _SetClockTimer = 0;
                    _SetClockTimerActive = false;
                    DebugTextRX("Timeout waiting for ClockSet response");
                    ForceSystemTime();
                    _NextClockSetAllowed = DateTime.UtcNow;
                    return;
                }
            }
        }

        /// <summary>
        /// Forcibly sets the common time for devices accessed by this miwi manager instance.
        /// </summary>
        private void ForceSystemTime()
        {
            DateTime Now = DateTime.UtcNow;

            DebugTextRX("Forcibly setting system time.");

            // Writes the board clock as current UTC plus 300 ms.
            _SystemTime.Value = Now.AddMilliseconds(300);

            _stream.SendCommandCollectResponse(mCommandSet.WriteConfigParameter(_SystemTime));

            return;
        }

        /// <summary>
        /// We got a response from the RFC1000 telling us that all destination devices confirmed
        /// receipt of the last set-clock event.
        /// </summary>
        /// <param name="p">The received response.</param>
        private void ProcessClockSetResponse(RxPacket p)
        {
            DebugTextRX("Got good MiWi response!");
            DebugTextRX("APPLAYER_CLOCKSET_RESPONSE: {0}", p.Address);

            _SetClockTimerActive = false;
            _SetClockTimer = 0;

            // A confirmed set blocks further broadcasts for CLOCK_SET_DENIAL_RETRY_INTERVAL, which
            // is 900 seconds.
            _NextClockSetAllowed = DateTime.UtcNow.AddSeconds(CLOCK_SET_DENIAL_RETRY_INTERVAL);
        }

        /// <summary>
        /// Another device in the network has made a request to update the Common time. We have to check
        /// it's permission to agree to such a request.
        /// </summary>
        /// <param name="p">The received request.</param>
        private void ProcessClockSetRequest(RxPacket p)
        {
            // Validate that the device that sent the request is trusted.

            MiWiAddressStruct saRemote = p.Address;
            ulong otherLongAddress = saRemote.LongAddress;
            MiWiAddressStruct address = MyAddress;

            // only respond to devices with a lower long address than ours
            if (otherLongAddress < address.LongAddress)
            {
                DebugTextRX("APPLAYER_CLOCKSET_REQUEST: {0}", p.Address);
                byte[] Message = new byte[2 + 8];
                Message[0] = 0x12;      // Message Type
                Message[1] = 0x11;      // Command Code

                // Only the long address in the body is replaced with ours. The reply still goes to
                // the requester's address.
                saRemote = MyAddress;

                saRemote.LongAddressBytes.CopyTo(Message, 2);
                SendMessageByShortAddress(p.Address, Message);
            }
        }

        #endregion Clock Synchronization

        #region Send Messages

        /// <summary>
        /// Sends a message over the air using its short address.
        /// </summary>
        public void SendMessageByShortAddress(UInt16 PANID, UInt16 ShortAddress, IEnumerable<byte> Message)
        {
            _stream.SendCommandCollectResponse(mCommandSet.SendReportByShortAddress(PANID, ShortAddress, Message));
        }

        /// <summary>
        /// Sends a message over the air using its short address.
        /// </summary>
        public void SendMessageByShortAddress(MiWiAddressStruct address, IEnumerable<byte> Message)
        {
            SendMessageByShortAddress(address.PANID, address.ShortAddress, Message);
        }

        /// <summary>
        /// Sends a messsage via broadcast.
        /// </summary>
        /// <param name="Message">message to send</param>
        public void SendMessageByBroadcast(IEnumerable<byte> Message)
        {
            _stream.SendCommandCollectResponse(mCommandSet.SendReportBroadcast(Message));
        }

        /// <summary>
        /// Restarts the RFC101A device.
        /// </summary>
        public void ResetRFC101A()
        {
            _stream.SendCommandCollectResponse(mCommandSet.RebootDevice());
        }

        /// <summary>
        /// Makes the network beacon buzz for a certain length of time.
        /// </summary>
        public void BuzzRFC101A(MiWiAddressStruct addr, byte BuzzTime)
        {
            SendMessageByShortAddress(addr, new byte[] { 0x12, 0x4B, BuzzTime });
        }

        /// <summary>
        /// Sends a request for RSSI values.
        /// </summary>
        public void RFC1000RequestBeacon(MiWiAddressStruct addr)
        {
            SendMessageByShortAddress(addr, new byte[] { 0x12, 0x4E });
        }

        #endregion Send Messages

        #region Commands

        /// <summary>
        /// Requests a MRF Dump from the board via a SytemCommand. (TX only.)
        /// </summary>
        public void GetTXMDump()
        {
            _stream.SendCommandCollectResponse(mCommandSet.GetMRFDump());
        }

        /// <summary>
        /// Sets the output power to the RFC1000.
        /// </summary>
        public void SetOutputPower(byte b)
        {
            // The power value occupies bits 3 and up of the byte, so inputs 0-31 survive the
            // shift. Example: 2 becomes 0x10, while 32 would become 0.
            b <<= 0x03;
            _stream.SendCommandCollectResponse(new Command.CommandStruct(new byte[] { 0x50, b }, Command.CommandType.PCCommand, 0, 0, 1, true, false));
        }

        /// <summary>
        /// Switches the RFC1000 into a mode where it transmits without modulation.
        /// </summary>
        /// <param name="enable">Enables or disables the functionality.</param>
        public void SetSingleTone(bool enable)
        {
            _stream.SendCommandCollectResponse(new Command.CommandStruct(new byte[] { 0x54, (byte)(enable == true ? 1 : 0) }, Command.CommandType.PCCommand, 0, 0, 3, true, false));
        }

        public void PreventTX(bool enable)
        {
            _stream.SendCommandCollectResponse(new Command.CommandStruct(new byte[] { 0x6E, (byte)(enable == true ? 1 : 0) }, Command.CommandType.PCCommand, 0, 0, 3, true, false));
        }

        /// <summary>
        /// Sends a command to the entire Network instructing loggers to delete their
        /// routes to other devices.
        /// </summary>
        public void ResetRoutes()
        {
            DebugOut.WriteLine("Debug", "Sending WhatIf command to Network!");
            SendMessageByBroadcast(new byte[] { 0x00, 0xD3 });
        }

        /// <summary>
        /// Sends a wireless WHOIS query to a log.
        /// </summary>
        /// <param name="MACAddress">The long address of the device to query.</param>
        public void WHOIS(ulong MACAddress)
        {
            byte[] Message = new byte[2 + sizeof(ulong)];
            Message[0] = 0x00;
            Message[1] = 0xE0;
            // The long address is written in BitConverter byte order after the two-byte header.
            BitConverter.GetBytes(MACAddress).CopyTo(Message, 2);
            SendMessageByBroadcast(Message);
        }

        public void Ping(MiWiAddressStruct Address)
        {
            SendMessageByShortAddress(Address.PANID, Address.ShortAddress, new byte[] { 0x12, 0x49 });
        }

        public void AnnounceMe()
        {
            // 2 header bytes plus the 12-byte address (PAN, short and long, as laid out in the
            // network-info reply).
            byte[] Message = new byte[14];
            Message[0] = 0x12;
            Message[1] = 0x41;
            MyAddress.Bytes.CopyTo(Message, 2);
            SendMessageByBroadcast(Message);
        }

        public void PushMessage(MiWiAddressStruct Address, string Message)
        {
            // Texts over 80 characters are rejected before anything is sent.
            if (Message.Length > 80) throw new ArgumentOutOfRangeException("Max message length is 80 characters!");

            List<byte> MessageBytes = new List<byte>();

            MessageBytes.Add(0x12);                 //  Msg Type
            MessageBytes.Add(0x12);                 //  Error Level (Critical)
            MessageBytes.AddRange(MyAddress.LongAddressBytes);
            MessageBytes.AddRange(Message.ToBytes());

            SendMessageByShortAddress(Address, MessageBytes.ToArray());
        }

        #endregion Commands

        #region Held Devices Processing

        /// <summary>
        /// Returns a MiWiDevice from the List of Attached Devices.
        /// </summary>
        /// <param name="LongAddress">The long address of the device.</param>
        /// <returns>The device, or null if it is not attached.</returns>
        private MiWiDevice GetDeviceByLongAddress(UInt64 LongAddress)
        {
            Device tDevice = null;
            // Devices are keyed by the decimal string of their long address, so every lookup and
            // insert must use LongAddress.ToString().
            _attachedDevices.TryGetValue(LongAddress.ToString(), out tDevice);
            return tDevice as MiWiDevice;
        }

        private void DebugTextRX(String strData)
        {
            DebugOut.Write("Debug", strData);
        }

        private void DebugTextRX(string format, params object[] args)
        {
            string s = string.Format(format, args);
            DebugTextRX(s);
        }

        protected override void OnLoggerRemoved(Device device)
        {
            lock (lockObj)
            {

                MiWiDevice miWiDevice = device as MiWiDevice;
                if (miWiDevice == null)
                    return;


                // The send queue is emptied before the configuration is cached and the base
                // removal runs.
                miWiDevice.PurgeSendQueue();

                // if this logger was connected to with write access and its configuration was downloaded
                if (miWiDevice.UpdatedConfiguration == true)
                {
                    if (_configCache.ContainsKey(miWiDevice.MyAddress.LongAddress))
                        _configCache[miWiDevice.MyAddress.LongAddress] = miWiDevice.Configuration;
                    else
                        _configCache.Add(miWiDevice.MyAddress.LongAddress, miWiDevice.Configuration);

                    DebugOut.WriteFormat("Debug", "Logger {0} [{1}] removed - cached configuration", miWiDevice.SerialNumber, miWiDevice.MyAddress);
                }
                else
                {
                    DebugOut.WriteFormat("Debug", "Logger {0} [{1}] removed - no cache needed", miWiDevice.SerialNumber, miWiDevice.MyAddress);
                }

                base.OnLoggerRemoved(device);
            }
        }

        /// <summary>
        /// Adds or updates an instance of a logger and returns it.
        /// </summary>
        private MiWiDevice AddOrUpdateLogger(MiWiAddressStruct mwaAddress, ModelInformation ModelInfo, out bool AddedNew)
        {
            MiWiDevice tTarget = null;
            MiWiAddressStruct mwaOldAddress;
            AddedNew = false;

            DebugTextRX("AddOrUpdateLogger: {0} ", mwaAddress.ToLongString());

            lock (_attachedDevices)
            {
                // See if the logger already exists and is attached.
                tTarget = GetDeviceByLongAddress(mwaAddress.LongAddress);

                // If it already exists..
                if (tTarget != null)
                {
                    //	But it thinks it has a different address.
                    mwaOldAddress = tTarget.MyAddress;

                    if (mwaOldAddress.ShortAddress != mwaAddress.ShortAddress)
                        DebugTextRX("{0}[{1}] might of changed address to [{2}] - keep an eye on these two numbers", tTarget.SerialNumber, tTarget.MyAddress, mwaAddress);

                    tTarget.MyAddress = mwaAddress;
                    return tTarget;
                }

                try
                {
                    // Create a new instance of the logger class.
                    tTarget = (MiWiDevice)Device.GetNewLogger(ModelInfo, this, new CommandMiWi());

                    //we recently got a config from this logger, restore the config
                    if (_configCache.ContainsKey(mwaAddress.LongAddress))
                    {
                        DebugOut.WriteLine("Debug", "Restoring logger configuration: " + mwaAddress.ToString());

                        tTarget.ProcessWirelessPing(_configCache[mwaAddress.LongAddress], 0, 0, _configCache[mwaAddress.LongAddress].Length);
                        _configCache.Remove(mwaAddress.LongAddress);
                    }


                    // Initialize the miwi address of the logger.
                    tTarget.MyAddress = mwaAddress;

                    // Feeds 4 bytes of the long address through ProcessWirelessPing, after any
                    // cached configuration has been applied.
                    tTarget.ProcessWirelessPing(mwaAddress.LongAddressBytes, 0, 0x44, 4);

                    DebugOut.WriteLine("Debug", "AddOrUpdateLogger: Creating new device: {0}", tTarget.SerialNumber);


                    if (_attachedDevices.ContainsKey(mwaAddress.LongAddress.ToString()) == false)
                    {
                        // Add this device to the list of attached devices.
                        DebugOut.WriteLine("Debug", "AddOrUpdateLogger: Adding device: {0})", tTarget.SerialNumber);
                        _attachedDevices.Add(mwaAddress.LongAddress.ToString(), tTarget);
                        AddedNew = true;

                    }
                    else
                    {
                        return _attachedDevices[mwaAddress.LongAddress.ToString()] as MiWiDevice;
                    }

                    DebugTextRX("Added New Logger! {0} [{1}]", tTarget.SerialNumber, tTarget.MyAddress);
                }
                catch (DeviceNotSupportedException ex)
                {
                    #region Reading

                    if (ex != null)
                    {
                        // The serial is built from the first four long-address bytes, since no
                        // logger object exists to read it from.
                        string SerialReading = SerialNumberConfigParameter.TranslateSerial4ToReading(mwaAddress.LongAddressBytes.ToList().GetRange(0, 4).ToArray());

                        ex.AddSerial(SerialReading);
                    }
                    
                    #endregion

                    OnExceptionThrown(ex);
                }
            }

            // Null only when creation threw DeviceNotSupportedException.
            return tTarget;
        }

        private void UpdateDeviceShortAddress(MiWiDevice tDevice, MiWiAddressStruct mwaAddress)
        {
            // check for changing short addresses
            if (tDevice.MyAddress.ShortAddress != mwaAddress.ShortAddress)
                DebugTextRX("{0}[{1}] might of changed address to [{2}] - keep an eye on these two numbers", tDevice.SerialNumber, tDevice.MyAddress, mwaAddress);

            tDevice.MyAddress = mwaAddress;
        }

        #endregion Held Devices Processing

        #region Client Send Message Event Processing

        internal void ChildSendMessage(ulong SenderLongAddress, IEnumerable<TxPacket> ToSend)
        {
            List<byte> FullPacket = new List<byte>();
            byte PayloadCount = 0;
            // Byte 0 holds the number of entries in the batch. It is filled in just before each
            // send.
            FullPacket.Add(0x00);

            foreach (TxPacket packet in ToSend)
            {
                // Before adding a packet, flushes the current batch if the packet would push it
                // past MAX_MIWI_PACKET_SIZE. Each entry costs its command bytes plus 2 (a size
                // byte and a sequence byte). Example: with 80 bytes already in the batch, a
                // 15-byte command needs 80 + 17 = 97 > 96, so the batch is sent first.
                if ((FullPacket.Count + packet.Payload.CommandBytes.Count + 2) > MAX_MIWI_PACKET_SIZE)
                {
                    FullPacket[0] = PayloadCount;
                    ChildSendMessageEvent(SenderLongAddress, FullPacket.ToArray());

                    FullPacket.Clear();
                    FullPacket.Add(0x00);
                    PayloadCount = 0;
                }

                if ((packet.Payload.CommandBytes.Count + 2) > MAX_MIWI_PACKET_SIZE)
                {
                    throw new ArgumentOutOfRangeException("Packet is too large to even go by itlef!");
                }

                // The same sequence number is stored in the packet and written to the wire. The
                // post-increment below advances it afterwards.
                packet.AddSequence(SequenceNumber);
                // The size byte covers the size byte itself, the sequence byte and the command
                // bytes. The check above keeps this at 96 or less, so the cast to byte never
                // overflows.
                FullPacket.Add((byte)(packet.Payload.CommandBytes.Count + 2)); // Size (+2 for SEQ, and Size
                FullPacket.Add(SequenceNumber++);
                FullPacket.AddRange(packet.Payload.CommandBytes);
                PayloadCount++;
            }

            // Sends the last partial batch. An empty ToSend sends nothing.
            if (PayloadCount > 0)
            {
                FullPacket[0] = PayloadCount;
                ChildSendMessageEvent(SenderLongAddress, FullPacket.ToArray());
            }
        }

        private void ChildSendMessageEvent(ulong SenderLongAddress, byte[] message)
        {
            MiWiDevice target = GetDeviceByLongAddress(SenderLongAddress);

            // Prefixes the batch with 0x12 0x38, so the over-the-air report can be up to two bytes
            // longer than MAX_MIWI_PACKET_SIZE.
            byte[] Packet = new byte[message.Length + 2];
            Packet[0] = 0x12;
            Packet[1] = 0x38;
            message.CopyTo(Packet, 2);

            if (target != null)
            {
                var stream = _stream;
                if (stream != null)
                    stream.SendCommandCollectResponse(mCommandSet.SendReportByShortAddress(target.MyAddress.PANID, target.MyAddress.ShortAddress, Packet));
            }
            else
            {
                // Batches for a long address that is not attached are never sent; the caller gets
                // a MiWiException instead.
                throw new MiWiException(ExceptionsRes.DeviceNotFound);
            }
        }

        #endregion Client Send Message Event Processing

        /// <summary>
        /// Gets the type of comm manager.
        /// </summary>
        public override string Type
        {
            get { return "RFC1000"; }
        }
    }
}
