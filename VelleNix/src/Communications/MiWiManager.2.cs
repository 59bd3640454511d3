/*
 * Drives a MiWi radio module over a CommStream and manages the wireless loggers it hears. Bytes
 * from the stream's Changed event are framed and CRC-checked in ProcessRxDataStream.
 * ProcessReceivedPacket then handles module control, debug and dump packets inline, and hands
 * radio packets to the thread pool, where ParseMiWiPacket offers them to registered
 * PacketDirection receivers before its own command switch. Loggers live in _attachedDevices under
 * their decimal long address; announce packets create or refresh them, and ChildSendMessage sends
 * them batched outgoing packets. A one-shot timer, rescheduled every second, refreshes network
 * info, prunes beacons, releases throttled send queues and runs the clock-set handshake with other
 * nodes.
 */
using VelleNix;
using VelleNix.Communications.MiWi;
using VelleNix.Configuration;
using MTCommon;
using MTCommon.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using static VelleNix.ModelInformation;
using System.Threading;

namespace VelleNix.Communications
{
    /// <summary>
    /// MiWiManager
    /// </summary>
    internal class MiWiManager : DeviceProviderBase
    {
        #region Constants

        /// <summary>
        /// Seconds by which the module's network time may differ from UTC before ValidateSystemTime
        /// starts a clock-set request; a 4 second gap triggers it, a 3 second gap does not.
        /// </summary>
        private const double CLOCK_RECAL_ACCURACY_THRESHOLD = 3;
        /// <summary>
        /// Counted in master-timer ticks, so with the 1000 ms tick the network info refresh and
        /// beacon pruning run about every fifth second.
        /// </summary>
        private const int ALIVE_TIMER_INTERVAL_SECONDS = 5;
        /// <summary>
        /// With a value of 1, ServiceLoggerTimer reaches the threshold on every master tick.
        /// </summary>
        private const int LOGGER_TIMER_INTERVAL_SECONDS = 1;
        /// <summary>
        /// The timer is one-shot and is re-armed with this delay at the end of each callback, so
        /// the gap runs from the end of one tick to the start of the next and callbacks never
        /// overlap.
        /// </summary>
        private const int MASTER_TIMER_INTERVAL_MILLISECONDS = 1000;

        internal const int UNOWNED_LOGGER_TIMEOUT_SECONDS = 610;

        /// <summary>
        /// Compared with the top 24 bits of a logger's 64-bit long address (LongAddress &gt;&gt;
        /// 40); announces whose prefix differs are rejected before any device is created.
        /// </summary>
        private const int MAC = 0xACE348;
        /// <summary>
        /// Cap on devices whose PacketSendSuspended flag is false at the same time, enforced by
        /// ProcessSendQueue.
        /// </summary>
        private const int MAX_CONCURRENT_SEND_REQUESTS = 20;
        /// <summary>
        /// A beacon whose ClockJitter exceeds this many seconds makes ProcessPacketNetworkBeacon
        /// call SetSystemTime.
        /// </summary>
        private const int MAX_NETWORK_BEACON_CLOCKJITTER = 5;
        /// <summary>
        /// Beacons silent for more than 86400 seconds (one day) are dropped by ClearExpiredBeacons.
        /// </summary>
        private const int NETWORK_BEACON_REMOVAL_TIMEOUT = 86400;

        private const int CLOCK_REQUEST_WAIT_INTERVAL = 5;  //seconds to wait for CLOCKSET_RESPONSE messages
        /// <summary>
        /// Set only by ProcessClockSetResponse; after a forced clock set, _NextClockSetAllowed is
        /// set to the current time, so a new request may follow at once.
        /// </summary>
        private const int CLOCK_SET_DENIAL_RETRY_INTERVAL = 900;    //seconds to wait after a network denial for clock setting

        public const int MIN_WIRELESS_PING_RATE = 5;
        public const int MAX_WIRELESS_PING_RATE = 60;

        /// <summary>
        /// Byte budget for one batch built by ChildSendMessage, counting the leading packet-count
        /// byte and each packet's length and sequence bytes, but not the two-byte header
        /// ChildSendMessageEvent adds.
        /// </summary>
        private const int MAX_MIWI_PACKET_SIZE = 96;

        #endregion

        #region Static Constructor

        /// <summary>
        /// Runs once before any instance exists, giving DefaultWirelessUpdateInterval its starting
        /// value of 10.
        /// </summary>
        static MiWiManager()
        {
            MiWiManager.DefaultWirelessUpdateInterval = 10;
        }

        #endregion

        #region Members

        /// <summary>
        /// Taken with WaitOne(0) in RFC101ADataReceived, so only one thread frames the shared byte
        /// buffer; a data event that finds it held just appends its bytes and leaves framing to the
        /// holder or to a later event.
        /// </summary>
        private Mutex ProcessMutex = new Mutex();
        /// <summary>
        /// Assigned to the stream before it opens and used by ProcessRxDataStream to test each
        /// frame; CRC.Length trailing bytes of every frame belong to the checksum.
        /// </summary>
        private CRCGenerator CRC = new CRCGenerator(CRCGenerator.CRCType.CCITT);

        /// <summary>
        /// Category of this manager's debug output.
        /// </summary>
        private const string DebugMessageHeader = "RFC1000";

        private bool _MyAddressValid;
        /// <summary>
        /// Module clock as last read from a network info message; ForceSystemTime overwrites it
        /// before writing it back to the module.
        /// </summary>
        private SystemTimeConfigParameter _SystemTime;
        /// <summary>
        /// Nulled by Dispose, which MasterTimerCallBack reads to decide whether to re-arm.
        /// </summary>
        private System.Threading.Timer _MasterTimer;
        /// <summary>
        /// Tick counters advanced once per master-timer callback and reset when their interval is
        /// reached.
        /// </summary>
        private int AliveTimer;
        private int _LoggerTimer;
        /// <summary>
        /// Stored as a percentage: the float reported by the module multiplied by 100.
        /// </summary>
        private float _DutyCycle;

        /// <summary>
        /// Clock-set handshake state: the active flag and tick counter track the wait for
        /// CLOCKSET_RESPONSE, and _NextClockSetAllowed blocks new requests until it passes.
        /// </summary>
        private bool _SetClockTimerActive;
        private int _SetClockTimer;
        private DateTime _NextClockSetAllowed;

        /// <summary>
        /// Raw bytes from the stream awaiting framing; frames may arrive split over several data
        /// events and stay here until complete.
        /// </summary>
        private IncomingList mlstbyteIncoming = new IncomingList();
        private CommandRFC101A mCommandSet = new CommandRFC101A();

        /// <summary>
        /// Four-byte scratch copy of the system time field, taken from offset 19 of the network
        /// info payload.
        /// </summary>
        private byte[] mabytSystemTime = new byte[4];

        /// <summary>
        /// Backing value may briefly hold 128 after a post-increment; the getter folds it back into
        /// 0..127.
        /// </summary>
        private byte _SequenceNumber = 0;

        /// <summary>
        /// Serializes OnLoggerRemoved, which updates _configCache and _attachedDevices.
        /// </summary>
        private object lockObj = new object();

        /// <summary>
        /// Configuration bytes of removed loggers that had finished configuring, keyed by long
        /// address; AddOrUpdateLogger replays and drops an entry when that address is announced
        /// again.
        /// </summary>
        private Dictionary<UInt64, byte[]> _configCache = new Dictionary<UInt64, byte[]>();

        #endregion

        #region Constructors
        /// <summary>
        /// Keyed by the receiver's delegate, so registering the same PacketReceived twice keeps the
        /// first PacketDirection; ParseMiWiPacket offers each radio packet to every entry before
        /// its own switch.
        /// </summary>
        Dictionary<PacketReceivedEvent, PacketDirection> PacketReceivers = new Dictionary<PacketReceivedEvent, PacketDirection>();

        /// <summary>
        /// Order matters: the timer is armed, the stream opened, the manager enabled and a network
        /// info request sent, in that order; a MiWiException at any step disposes the partly built
        /// manager and is rethrown to the caller.
        /// </summary>
        internal MiWiManager(CommStream csIO, IDeviceProviderExceptionEventHandler onStreamException) : base(csIO)
        {
            try
            {
                NetworkBeacons = new BeaconList(CommManager.SyncToken);

                this.ExceptionThrown += onStreamException;

                // First tick after 100 ms with no period; each callback re-arms the timer itself.
                _MasterTimer = new System.Threading.Timer(MasterTimerCallBack, null, 100, System.Threading.Timeout.Infinite);
                _SystemTime = new SystemTimeConfigParameter(0);
                // ProcessNetworkInfo checks the module's firmware revision against this list and
                // disables the manager when it is not supported.
                SupportedRevisions = new ModelInformation.SupportedRevisions()
                {
                    new ModelInformation.SupportedRevision(1, 2, 2),
                    new ModelInformation.SupportedRevision(2, 0, 0),
                    new ModelInformation.SupportedRevision(3, 0, 0),
                    new ModelInformation.SupportedRevision(4, 0, 0)
                };
                // Hooks the data handler and opens the stream, which must happen before network
                // info can be requested.
                InitMiWiCOM(csIO);
                Enabled = true;
                // Sends the network info request; MyAddress, revision, role, clock and duty cycle
                // are filled in by ProcessNetworkInfo when a 0x72 control message is handled.
                UpdateMyNetworkInfo();
            }
            catch (MiWiException)
            {
                // Stops and releases the master timer armed above before the exception leaves the
                // constructor.
                Dispose();
                throw;
            }
        }

        #endregion

        #region Properties

        public string DebugText { get; set; }
        internal ModelRevision MyRevision { get; private set; }
        internal Role MyRole { get; private set; }
        public BeaconList NetworkBeacons { get; private set; }
        public MiWiAddressStruct MyAddress { get; private set; }
        internal DateTime NetworkTime => _SystemTime.Value;
        internal float DutyCycle => _DutyCycle;
        internal static ushort DefaultWirelessUpdateInterval { get; set; }
        /// <summary>
        /// Returns a snapshot taken under the lock, holding only entries that are MiWiDevice; later
        /// attach or removal does not change the returned collection.
        /// </summary>
        internal ReadOnlyCollection<MiWiDevice> Devices
        {
            get
            {
                lock (_attachedDevices)
                    return new ReadOnlyCollection<MiWiDevice>(_attachedDevices.Values.OfType<MiWiDevice>().ToList());
            }
        }

        internal ModelInformation.SupportedRevisions SupportedRevisions { get; private set; }

        /// <summary>
        /// Example: when the backing value is 127, the post-increment in ChildSendMessage stores
        /// 128, and the next get reduces it to 0.
        /// </summary>
        private byte SequenceNumber
        {
            get
            {
                _SequenceNumber %= 128;
                return _SequenceNumber;
            }
            set
            {
                _SequenceNumber = value;
            }
        }

        /// <summary>
        /// Raised for module control messages with status code 0x53, carrying the bytes after the
        /// command and status bytes.
        /// </summary>
        public event EventHandler<RSSIDataReceivedEventArgs> RSSIPacketReceived;

        #endregion

        #region Initialize

        /// <summary>
        /// InitMiWiCOM
        /// </summary>
        /// <param name="csIO">CommStream input</param>
        private void InitMiWiCOM(CommStream csIO)
        {
            // The CRC generator is assigned before Open so every frame read afterwards is checked
            // with it.
            this._stream.BaudRate = eBaudRates.br500000;
            this._stream.Changed += new DataReceivedHandler(this.RFC101ADataReceived);
            this._stream.CRC = CRC;
            this._stream.Open();
        }

        #endregion

        #region Methods

        /// <summary>
        /// ToString
        /// </summary>
        /// <returns>String of MiWi Address , My Revision and DutyCycle</returns>
        public override string ToString() => $"{MyAddress}, {MyRevision}, {DutyCycle:0.00}%";

        /// <summary>
        /// Dispose
        /// </summary>
        public override void Dispose()
        {
            // A local copy is used so a callback that reads _MasterTimer at the same moment still
            // sees a consistent reference; stopping the timer before disposing it prevents further
            // ticks.
            System.Threading.Timer t = _MasterTimer;
            if (t != null)
            {
                t.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
                t.Dispose();
            }
            // With the field null, a callback already running skips re-arming in its finally
            // block; a race with disposal is absorbed there by catching ObjectDisposedException.
            _MasterTimer = null;
            base.Dispose();
        }
        #endregion

        #region Handles Data Received

        /// <summary>
        /// One master tick: alive, send-queue, logger and clock-set service run in that order. Any
        /// exception is forwarded to ExceptionThrown rather than ending the loop, and the finally
        /// block re-arms the one-shot timer, so ticking continues after a failure until Dispose
        /// clears _MasterTimer.
        /// </summary>
        private void MasterTimerCallBack(Object o)
        {
            try
            {
                ServiceAliveTimer();
                ProcessSendQueue();
                ServiceLoggerTimer();
                ServiceClockSetTimer();
            }
            catch (Exception E)
            {
                OnExceptionThrown(E);
            }
            finally
            {
                try
                {
                    Timer t = _MasterTimer;
                    if (t != null)
                        t.Change(MASTER_TIMER_INTERVAL_MILLISECONDS, System.Threading.Timeout.Infinite);
                }
                catch (ObjectDisposedException) { }
            }
        }

        /// <summary>
        /// Every tick that reaches the interval gives each attached device a chance to run its
        /// time-based work via ProcessLoggerTimeTasks; every entry in _attachedDevices is cast to
        /// MiWiDevice here.
        /// </summary>
        private void ServiceLoggerTimer()
        {
            int Ticks;

            Ticks = _LoggerTimer + 1;

            _LoggerTimer = Ticks;

            if (Ticks >= LOGGER_TIMER_INTERVAL_SECONDS)
            {
                _LoggerTimer = 0;

                lock (_attachedDevices)
                {
                    //
                    // ToArray() is required to create a copy so will not throw exception
                    // if LoggerRemoved() gets fired.
                    //
                    Device[] ToAttend = _attachedDevices.Values.ToArray();

                    for (Int32 Indx = 0; Indx < ToAttend.Length; Indx++)
                    {
                        ((MiWiDevice)ToAttend[Indx]).ProcessLoggerTimeTasks();
                    }
                }
            }
        }

        /// <summary>
        /// Every fifth tick, re-requests network info from the module, which also leads to clock
        /// validation in ProcessNetworkInfo, and removes beacons that have gone quiet.
        /// </summary>
        private void ServiceAliveTimer()
        {
            Int32 Ticks;

            Ticks = AliveTimer + 1;

            AliveTimer = Ticks;

            if (Ticks >= ALIVE_TIMER_INTERVAL_SECONDS)
            {
                AliveTimer = 0;

                UpdateMyNetworkInfo();

                ClearExpiredBeacons();
            }
        }

        /// <summary>
        /// Throttles outgoing traffic. Devices not suspended count as sends in progress; suspended
        /// devices with queued data and a TimeToNextContact of at least 1 are sorted by
        /// TimeToNextContact, smallest first, and released until MAX_CONCURRENT_SEND_REQUESTS is
        /// reached. Example: with 18 active and 5 candidates, only the two candidates with the
        /// smallest TimeToNextContact are released.
        /// </summary>
        private void ProcessSendQueue()
        {
            MiWiDevice d;
            int _sendRequestsCount = 0;
            var listDevices = new List<MiWiDevice>();
            lock (_attachedDevices)
            {
                //Count send requests that are currently in progress
                foreach (Device dev in _attachedDevices.Values.ToArray())
                {
                    d = ((MiWiDevice)dev);
                    if (!d.PacketSendSuspended)
                    {
                        _sendRequestsCount++;
                        continue;
                    }
                    if (!d.SendQueueEmpty && d.TimeToNextContact >= 1)
                    {
                        listDevices.Add(d);
                        DebugOut.WriteFormat(DebugMessageHeader, "send queue {0}, {1}", d.SerialNumber, d.MyAddress);
                    }
                }
                //Sort list of devices based on their time to next contact
                listDevices.Sort(delegate(MiWiDevice device1, MiWiDevice device2)
                {
                    return device1.TimeToNextContact.CompareTo(device2.TimeToNextContact);
                });
                //Enable send requests for devices based on their TimetoNextContact attributes
                foreach (var device in listDevices)
                {
                    if (_sendRequestsCount >= MAX_CONCURRENT_SEND_REQUESTS)
                        return;
                    else if (!device.SendQueueEmpty && device.PacketSendSuspended)
                    {
                        device.PacketSendSuspended = false;
                        _sendRequestsCount++;
                    }
                }
            };
        }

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

        /// <summary>
        /// Handler for the stream's Changed event. While disabled, incoming data is still read so
        /// it is consumed and discarded; interface and MiWi exceptions from reading or parsing are
        /// forwarded to ExceptionThrown.
        /// </summary>
        private void RFC101ADataReceived(object sender, EventArgs e)
        {
            try
            {
                if (!Enabled)
                {
                    _stream.ReadData();
                    return;
                }

                mlstbyteIncoming.AddRange(_stream.ReadData());

                if (ProcessMutex.WaitOne(0))
                {
                    try { ProcessRxDataStream(); }
                    finally { ProcessMutex.ReleaseMutex(); }
                }
                else
                {
                    DebugOut.WriteLine(DebugMessageHeader, "RSP");
                }
            }
            catch (InterfaceException SE)
            {
                OnExceptionThrown(SE);
            }
            catch (MiWiException ExR)
            {
                OnExceptionThrown(ExR);
            }
        }

        /// <summary>
        /// Frame layout: 0xFA, a length byte L that counts itself, the payload and the CRC bytes,
        /// so a frame occupies L + 1 bytes. If CRC.Length were 2, the bytes FA 07 followed by a
        /// command byte, three data bytes and two CRC bytes give L = 7 and a 4-byte payload. On a
        /// bad start byte, a too-short length or a CRC failure, only one or two leading bytes are
        /// dropped and scanning resumes, which resynchronizes on the next 0xFA. An incomplete frame
        /// stays buffered until more data arrives.
        /// </summary>
        private void ProcessRxDataStream()
        {
            while (true)
            {
                if (mlstbyteIncoming.Count >= 2)
                {
                    if (mlstbyteIncoming[0] != 0xfa)
                    {
                        DebugTextRX($"start != 0xfa: {mlstbyteIncoming[0]}");
                        mlstbyteIncoming.RemoveAt(0);
                    }
                    else if (mlstbyteIncoming.Count >= (mlstbyteIncoming[1] + 1))
                    {
                        //packet length good
                        mlstbyteIncoming.RemoveAt(0);
                        if (mlstbyteIncoming[0] == 0x00)
                        {
                            //empty packet received
                            mlstbyteIncoming.RemoveAt(0);
                        }
                        else if (mlstbyteIncoming[0] < 2 + CRC.Length)
                        {
                            mlstbyteIncoming.RemoveAt(0);
                            DebugTextRX($"packet length too short: {mlstbyteIncoming.Count}");
                            continue;
                        }
                        else if (!CRC.Test(mlstbyteIncoming.Bytes, mlstbyteIncoming[0]))
                        {
                            mlstbyteIncoming.RemoveAt(0);
                            DebugTextRX("checksum failed");
                            continue;
                        }
                        else
                        {
                            byte[] PacketBytes = new byte[mlstbyteIncoming[0] - 1 - CRC.Length];
                            mlstbyteIncoming.CopyTo(1, PacketBytes);
                            mlstbyteIncoming.RemoveRange(mlstbyteIncoming[0]);

                            ProcessReceivedPacket(PacketBytes);
                        }
                    }
                    else
                    {
                        break;
                    }
                }
                else
                {
                    break;
                }
            }
        }

        /// <summary>
        /// The first payload byte selects the handler; radio packets are parsed on the thread pool,
        /// so they may be processed concurrently with later frames and out of order, while other
        /// recognized commands run on the receiving thread and unrecognized ones are ignored.
        /// </summary>
        private void ProcessReceivedPacket(byte[] PacketBytes)
        {
            switch ((enumPacketCommands)PacketBytes[0])
            {
                case enumPacketCommands.StatusControlMessage:
                    ProcessRFC1000ControlMessage(PacketBytes);
                    break;

                case enumPacketCommands.MiWiMessage:
                    try
                    {
                        // The RxPacket is built here on the receiving thread, so an
                        // IndexOutOfRangeException from a short packet is caught below, not on the
                        // pool thread.
                        ThreadPool.QueueUserWorkItem(ParseMiWiPacket, new RxPacket(PacketBytes));
                    }
                    catch (IndexOutOfRangeException)
                    {
                        DebugTextRX("MIWIPacket is shorter than expected");
                    }
                    break;

                case enumPacketCommands.DebugMessage:
                    ProcessDebugMessage(PacketBytes);
                    break;

                case enumPacketCommands.MRFDump:

                    // The dump is printed as bytes 1 to 64 and bytes 65 to 112 on two lines; Skip
                    // and Take tolerate a shorter packet.
                    string ToPrint1 = PacketBytes.Skip(1).Take(64).ToDebugString16W();
                    string ToPrint2 = PacketBytes.Skip(65).Take(48).ToDebugString16W();

                    DebugOut.WriteLine(DebugMessageHeader, ToPrint1);
                    DebugOut.WriteLine(DebugMessageHeader, ToPrint2);
                    break;
            }
        }

        /// <summary>
        /// Failed packets are only logged. Every registered receiver sees each packet, even after
        /// one has handled it, because the results are ORed; only packets no receiver handles reach
        /// the command switch. Short payloads end in the IndexOutOfRangeException handler, and
        /// exceptions that Utils.IsCriticalException flags are rethrown.
        /// </summary>
        private void ParseMiWiPacket(Object o)
        {
            RxPacket Packet = o as RxPacket;
            if (Packet == null)
                return;

            try
            {
                if (Packet.Failed)
                {
                    DebugTextRX("Rcvd cmd: {0} FAILED, by: {1} rc: {2}",
                        Packet.Address, Packet.Command, Packet.FailureReason.GetDescription());

                    return;
                }

                bool Handled = false;

                PacketDirection[] Directions;

                lock (PacketReceivers)
                {
                    Directions = PacketReceivers.Values.ToArray();
                    for (Int32 Ndx = 0; Ndx < Directions.Length; Ndx++)
                    {
                        Handled |= Directions[Ndx].CheckPacket(Packet);
                    }
                }

                if (Handled)
                    return;

                switch (Packet.Command)
                {
                    case MiWiCommands.RFC1000_BEACON:
                        ProcessPacketNetworkBeacon(Packet);
                        break;

                    case MiWiCommands.REPORT_ANNOUNCE_LOGGER:
                        ProcessPacketLoggerAnnounce(Packet);
                        break;

                    case MiWiCommands.REPORT_TARGETED_XMISSION:
                        ProcessPacketTargetedXmission(Packet);
                        break;

                    case MiWiCommands.ROUTER_PING:
                        // The pong goes out before the sender is looked up, so unattached routers
                        // are answered as well.
                        SendMessageByShortAddress(Packet.Address, new byte[] { 0x12, 0x71, 0x01 });
                        Device D = GetDeviceByLongAddress(Packet.Address.LongAddress);
                        if (D != null)
                        {
                            DebugTextRX("{0}@{1} requests Ping. I replied with pong.", D.SerialNumber, Packet.Address);
                        }
                        else
                        {
                            DebugTextRX("Unattached @ {0} requests Ping. I replied with pong.", Packet.Address);
                        }
                        break;

                    case MiWiCommands.WHOIS_RESPONSE:
                        DebugTextRX("WHOIS_RESPONSE from: {0}, my address: {1}", Packet.Address, Packet.Address);
                        break;

                    case MiWiCommands.APPLAYER_CLOCKSET_RESPONSE:
                        ProcessClockSetResponse(Packet);
                        break;

                    case MiWiCommands.APPLAYER_CLOCKSET_REQUEST:
                        ProcessClockSetRequest(Packet);
                        break;

                    case MiWiCommands.REPORT_HWPONG:
                        NetworkBeacons.ProcessRSSI(Packet);
                        break;

                    case MiWiCommands.NEIGHBOR_PING_RESPONSE:
                        // The first two 16-bit values of the payload form the target address;
                        // payload bytes 4 and 6 are logged as energy and LQI.
                        MiWiAddressStruct NeighborPingTarget = new MiWiAddressStruct(
                        BitConverter.ToUInt16(Packet.Payload, 0),
                        BitConverter.ToUInt16(Packet.Payload, 2)
                    );

                        DebugTextRX("NEIGHBOR_PING_RESPONSE from: {0}, target: {1}, Energy: {2:X2}, LQI: {3:X2}",
                            Packet.Address, NeighborPingTarget,
                            Packet.Payload[4], Packet.Payload[6]
                        );
                        break;

                    case MiWiCommands.REPORT_DEBUG_MESSAGE:
                        // The last two payload bytes are left out of the decoded text.
                        string s = System.Text.Encoding.ASCII.GetString(Packet.Payload, 0, Packet.Payload.Length - 2);
                        DebugTextRX("{0:T} {1}: {2}", DateTime.Now, Packet.Address, s);
                        break;

                    case MiWiCommands.REPORT_TYPE_USER:
                        DebugTextRX(Packet.Address.ToString() + ": " + System.Text.Encoding.ASCII.GetString(Packet.Payload, 0, Packet.Payload.Length));
                        break;

                    default:
                        if (!Handled)
                            DebugTextRX("Dropped Packet");
                        break;
                }
            }
            catch (IndexOutOfRangeException x)
            {
                DebugTextRX("Rcvd cmd: 0x{0:X2} from: {1} - Packet is shorter than expected. I confused myself.\n{2}", Packet.Command, Packet.Address, x.Message);
            }
            catch (Exception Ex)
            {
                if (Utils.IsCriticalException(Ex))
                    throw;
                DebugTextRX("Rcvd cmd: caused exception, {0}", Ex.Message);
            }
        }

        /// <summary>
        /// Packets from unknown senders are dropped, except that a payload starting with 'F' is
        /// logged as text from byte 1, leaving out the last two bytes. Known senders get their
        /// short address refreshed before the packet is queued on the device.
        /// </summary>
        private void ProcessPacketTargetedXmission(RxPacket Packet)
        {
            MiWiDevice tDevice = GetDeviceByLongAddress(Packet.Address.LongAddress);
            if (tDevice == null)
            {
                if (Packet.Payload[0] == 'F')
                {
                    string s = System.Text.Encoding.ASCII.GetString(Packet.Payload, 1, Packet.Payload.Length - 3);
                    DebugTextRX("{0:T} {1}: {2}", DateTime.Now, Packet.Address, s);
                }

                return;
            }

            UpdateDeviceShortAddress(tDevice, Packet.Address);
            tDevice.AddIncomingPacket(Packet);
        }

        /// <summary>
        /// Payload layout used here: byte 0 is the value passed to ReceiveACK, bytes 1 to 16 are
        /// model information, the endpoint address starts at 17, and ping data blocks sit at
        /// offsets 29, 41 and 47.
        /// </summary>
        private void ProcessPacketLoggerAnnounce(RxPacket pkt)
        {
            MiWiDevice tDevice;

            if (pkt.Address.LongAddress >> 40 != MAC)
            {
                DebugTextRX($"Unrecognized MAC from address, rejecting: {pkt.Address}");
                return;
            }

            tDevice = null;

            byte[] ModelInformationBytes = new Byte[16];
            Array.Copy(pkt.Payload, 1, ModelInformationBytes, 0, 16);
            ModelInformation mi = ModelInformation.ParseModelInformation(ModelInformationBytes);

            // Returns null when the model is not supported (GetNewLogger threw and the exception
            // was forwarded), and the announce is then ignored.
            tDevice = this.AddOrUpdateLogger(pkt.Address, mi, out bool bAddedNew);

            if (tDevice == null)
                return;

            tDevice.MyEndPointAddress = new MiWiAddressStruct(pkt.Payload, 17);

            tDevice.ProcessWirelessPing(pkt.Payload, 29, 0x00, 12);
            tDevice.ProcessWirelessPing(pkt.Payload, 41, 0x78, 6);
            tDevice.ProcessWirelessPing(pkt.Payload, 47, 0x48, 12);

            tDevice.ProcessDebugInfo(pkt.Payload);

            DebugOut.WriteLine(
                DebugMessageHeader,
                tDevice.SerialNumber + ", " + tDevice.MyAddress.ToShortString() + ", " + tDevice.MyEndPointAddress.ToString() + ", " +
                        tDevice.WirelessStatus.ToString().Replace('\r', ',').Replace('\n', ' ') + ", " + tDevice.GetDebugInfo()
            );


            // Configuration parameters are refreshed before the ownership checks below decide
            // whether to claim the logger or ask for its configuration.
            tDevice.UpdateConfigurationParameters();

            tDevice.ReceiveACK(pkt.Payload[0]);

            // A logger that reports this manager's address as its endpoint is on this network: it
            // is mine, unless released here. Unless it belongs to another or was released, one that
            // reports another endpoint has its queue
            // purged and is claimed (again), and its configuration is asked for with each announce
            // until it is whole, unless it is busy.
            if (tDevice.MyEndPointAddress.ShortsEqual(MyAddress))
            {
                tDevice.OnMyNetwork();
            }
            if (tDevice.BelongsTo != BelongsEnum.NotMe)
            {
                if (!tDevice.MyEndPointAddress.ShortsEqual(MyAddress))
                {
                    DebugTextRX("Logger not on my network: {0}, {1}/{2}, MyNetwork={3}", tDevice.SerialNumber, tDevice.MyAddress, tDevice.MyEndPointAddress, MyAddress);

                    tDevice.PurgeSendQueue();
                    tDevice.Claim();
                }
                if (!tDevice.UpdatedConfiguration && !tDevice.IsBusy)
                {
                    tDevice.UpdateConfiguration();
                }
            }

            // The attached event is raised last, only for a newly created logger, after its
            // address, ping data and ownership have been processed.
            if (bAddedNew) { OnLoggerAttached(tDevice); }
        }

        /// <summary>
        /// Collects expired beacons first and removes them in a second pass, because NetworkBeacons
        /// cannot be changed while the Where query enumerates it; both passes run under the same
        /// lock.
        /// </summary>
        private void ClearExpiredBeacons()
        {
            var ToDelete = new BeaconList();

            lock (NetworkBeacons)
            {
                foreach (RFC1000Beacon b in NetworkBeacons.Where(b => b.SecondsSinceLastContact > NETWORK_BEACON_REMOVAL_TIMEOUT))
                {
                    ToDelete.Add(b);
                }

                foreach (RFC1000Beacon b in ToDelete)
                {
                    NetworkBeacons.Remove(b);
                }
            }
        }

        /// <summary>
        /// Records the beacon, pings every beacon sender other than this module, and starts a
        /// clock-set request when that sender's clock jitter exceeds
        /// MAX_NETWORK_BEACON_CLOCKJITTER; SetSystemTime itself rate-limits repeated requests.
        /// </summary>
        private void ProcessPacketNetworkBeacon(RxPacket pkt)
        {
            lock (NetworkBeacons)
            {
                NetworkBeacons.ProcessBeacon(pkt);

                if (pkt.Address.LongAddress != MyAddress.LongAddress)
                {
                    Ping(pkt.Address);
                }

                if (NetworkBeacons.Get(pkt.Address.LongAddress).ClockJitter.TotalSeconds > MAX_NETWORK_BEACON_CLOCKJITTER)
                {
                    DebugTextRX($"clock not synchronized with {pkt.Address}");
                    SetSystemTime();
                }
            }
        }

        /// <summary>
        /// Byte 0 is the packet command and byte 1 the status code; codes other than 0x53 and 0x72
        /// are ignored.
        /// </summary>
        private void ProcessRFC1000ControlMessage(byte[] Packet)
        {
            if (Packet.Length < 2)
            {
                DebugTextRX("control message is shorter than expected");
                return;
            }

            switch (Packet[1])
            {
                case 0x53: //statRFC1000_RSSI
                    RSSIPacketReceived?.Invoke(this, new RSSIDataReceivedEventArgs(Packet.Skip(2)));
                    break;

                case 0x72: //statRFC1000_VERSION
                    ProcessNetworkInfo(Packet);
                    break;
            }
        }

        private void ProcessDebugMessage(byte[] PacketBytes)
        {
            // Text starts after the command byte and runs to the end of the packet.
            string line = System.Text.Encoding.ASCII.GetString(PacketBytes, 1, PacketBytes.Length - 1);

            DebugTextRX("{0:T} RFC1000 DBG: {1}", DateTime.Now, line);
        }

        /// <summary>
        /// Needs at least 27 bytes: revision from bytes 2 to 4, own address from 6, role from bits
        /// 3 and 4 of byte 18, clock from bytes 19 to 22 and duty-cycle float from 23 to 26. A
        /// short message or an unsupported revision disables the manager, so RFC101ADataReceived
        /// discards further data, then throws. Example: a float of 0.0125 gives _DutyCycle 1.25,
        /// shown by ToString as 1.25%.
        /// </summary>
        private void ProcessNetworkInfo(byte[] Payload)
        {
            if (Payload.Length < 27)
            {
                _MyAddressValid = true;
                this.Enabled = false;
                throw new MiWiRFC1000VersionException(VelleNix.Properties.ExceptionsRes.InvalidRFC1000FirmwareVersion);
            }

            MyRevision = new ModelRevision(Payload[4], Payload[3], (RevisionLetter)Payload[2]);
            if (!SupportedRevisions.Supports(MyRevision))
            {
                _MyAddressValid = true;
                this.Enabled = false;
                throw new MiWiRFC1000VersionException(VelleNix.Properties.ExceptionsRes.RFCFirmwareRevisionIsNotSupported); //revision below 2.2.2
            }

            MyAddress = new MiWiAddressStruct(Payload, 6);
            _MyAddressValid = true;

            // Example: byte 18 of 0x18 gives (0x18 >> 3) & 3 = 3.
            MyRole = (Role)((Payload[18] >> 3) & 0x03);

            Array.Copy(Payload, 19, mabytSystemTime, 0, 4);
            _SystemTime.Update(mabytSystemTime);
            // Runs on every network info message, so the clock is rechecked about every five
            // seconds by the alive timer.
            ValidateSystemTime();

            _DutyCycle = BitConverter.ToSingle(Payload, 23) * 100;
        }

        /// <summary>
        /// An InterfaceException is swallowed; the alive timer retries on its next interval.
        /// </summary>
        private void UpdateMyNetworkInfo()
        {
            try
            {
                _stream.SendCommandCollectResponse(mCommandSet.GetMyNetworkInfo());
            }
            catch (InterfaceException) { }
        }

        /// <summary>
        /// Compares the module's network time with local UTC in either direction; beyond
        /// CLOCK_RECAL_ACCURACY_THRESHOLD seconds a clock-set request is started.
        /// </summary>
        private void ValidateSystemTime()
        {
            if (Math.Abs((this.NetworkTime - DateTime.UtcNow).TotalSeconds) > CLOCK_RECAL_ACCURACY_THRESHOLD)
            {
                SetSystemTime();
            }
        }

        /// <summary>
        /// Does nothing while a previous response's back-off is running or a request is still
        /// waiting. Otherwise it broadcasts a 10-byte request (0x12 0x10 followed by this module's
        /// long address bytes) and starts the wait counter that ServiceClockSetTimer advances.
        /// </summary>
        private void SetSystemTime()
        {
            if (DateTime.UtcNow <= _NextClockSetAllowed)
                return; // Clock change was recently prohibited, wait before trying again.

            if (_SetClockTimerActive)
                return; // Clock set already in progress.

            DebugTextRX("sending APPLAYER_CLOCKSET_REQUEST");

            byte[] buff = new byte[10];
            buff[0] = 0x12;
            buff[1] = 0x10;

            this.MyAddress.LongAddressBytes.CopyTo(buff, 2);

            SendMessageByBroadcast(buff);
            _SetClockTimer = 0;
            _SetClockTimerActive = true;
        }

        /// <summary>
        /// A response clears the active flag before the wait expires. Otherwise the counter must
        /// exceed CLOCK_REQUEST_WAIT_INTERVAL, so on the sixth tick after the request (about six
        /// seconds) the clock is forced and the wait ends.
        /// </summary>
        private void ServiceClockSetTimer()
        {
            int Ticks;

            if (_SetClockTimerActive)
            {
                Ticks = _SetClockTimer + 1;

                _SetClockTimer = Ticks;

                if (Ticks > CLOCK_REQUEST_WAIT_INTERVAL)
                {
                    _SetClockTimer = 0;
                    _SetClockTimerActive = false;

                    DebugTextRX("All clock set requests denied... forcing clock.");

                    ForceSystemTime();

                    _NextClockSetAllowed = DateTime.UtcNow;
                }
            }
        }

        /// <summary>
        /// In the event that clock set requests are denied and this RFC1000 is drifting, still necessary
        /// to set the clock so logging can be accurately timed.
        /// </summary>
        private void ForceSystemTime()
        {
            DebugTextRX("Force setting time...");

            // The adjusted UTC time is written to the module as a system-time configuration
            // parameter.
            _SystemTime.Value = DateTime.UtcNow.AddMilliseconds(300);
            _stream.SendCommandCollectResponse(mCommandSet.WriteConfigParameter(_SystemTime));
        }

        /// <summary>
        /// A response means another node refused the request, so requests are blocked for
        /// CLOCK_SET_DENIAL_RETRY_INTERVAL seconds and no forced set follows.
        /// </summary>
        private void ProcessClockSetResponse(RxPacket p)
        {
            DebugTextRX("received CLOCKSET_RESPONSE");
            DebugTextRX("sender: {0}", p.Address);

            _SetClockTimerActive = false;
            _SetClockTimer = 0;
            _NextClockSetAllowed = DateTime.UtcNow.AddSeconds(CLOCK_SET_DENIAL_RETRY_INTERVAL);  // clock set sent, delay before sending new set.
        }

        /// <summary>
        /// Only requests from nodes with a higher long address are answered, and the answer refuses
        /// them. Example: with own address 0x10, a request from 0x20 is answered, while one from
        /// 0x05 gets no reply, so that node's wait runs out and it forces its own clock.
        /// </summary>
        private void ProcessClockSetRequest(RxPacket p)
        {
            //Ordinarily the lowest address should be the network master.
            //Prefer the network master to dictate time - deny everyone else if you are on the same network.
            if (p.Address.LongAddress > MyAddress.LongAddress)
            {
                DebugTextRX("received APPLAYER_CLOCKSET_REQUEST from higher node {0}, sending APPLAYER_CLOCKSET_RESPONSE", p.Address);

                byte[] buff = new byte[10];
                buff[0] = 0x12;
                buff[1] = 0x11;

                MyAddress.LongAddressBytes.CopyTo(buff, 2);

                SendMessageByShortAddress(p.Address, buff);
            }
        }

        public void SendMessageByShortAddress(UInt16 PANID, UInt16 ShortAddress, IEnumerable<Byte> Message)
        {
            _stream.SendCommandCollectResponse(mCommandSet.SendReportByShortAddress(PANID, ShortAddress, Message));
        }

        public void SendMessageByShortAddress(MiWiAddressStruct address, IEnumerable<Byte> Message)
        {
            SendMessageByShortAddress(address.PANID, address.ShortAddress, Message);
        }

        public void SendMessageByBroadcast(IEnumerable<Byte> Message)
        {
            _stream.SendCommandCollectResponse(mCommandSet.SendReportBroadcast(Message));
        }

        public void ResetRFC101A()
        {
            _stream.SendCommandCollectResponse(mCommandSet.RebootDevice());
        }

        public void BuzzRFC101A(MiWiAddressStruct addr, byte BuzzTime)
        {
            SendMessageByShortAddress(addr, new byte[] { 0x12, 0x4B, BuzzTime });
        }

        public void RFC1000RequestBeacon(MiWiAddressStruct addr)
        {
            SendMessageByShortAddress(addr, new byte[] { 0x12, 0x4E });  // PKT_BEACON_REQUEST
        }

        public void GetTXMDump()
        {
            _stream.SendCommandCollectResponse(mCommandSet.GetMRFDump());
        }

        /// <summary>
        /// Sets the transmit output power
        /// </summary>
        /// <param name="b"></param>
        public void SetOutputPower(byte b)
        {
            // The power value is moved into bits 3 and up; 2 becomes 0x10, and inputs above 31
            // lose their high bits in the byte cast.
            b = (byte)(b << 3);
            _stream.SendCommandCollectResponse(new Command.CommandStruct(new Byte[] { 0x50, b }, 0x0, 0x0, 0, 1, true, false));
        }

        /// <summary>
        /// Module command 0x54 with a 1 or 0 flag byte.
        /// </summary>
        public void SetSingleTone(bool enable)
        {
            _stream.SendCommandCollectResponse(new Command.CommandStruct(new Byte[] { 0x54, (byte)(enable ? 1 : 0) }, 0x0, 0x0, 0, 3, true, false));
        }

        public void PreventTX(bool enable)
        {
            // Module command 0x6E with a 1 or 0 flag byte.
            _stream.SendCommandCollectResponse(new Command.CommandStruct(new Byte[] { 0x6e, (byte)(enable ? 1 : 0) }, 0x0, 0x0, 0, 3, true, false));
        }

        /// <summary>
        /// Tell RFC1000 to drop all of its current routes, and to not forward packets anymore.  This forces it to 
        /// select a different router as its parent, which will cause the network to self-heal.  Use this if one of the
        /// stick-rfc1000's shows up with a LQI of zero (0).
        /// </summary>
        /// <summary>
        /// Tells the RFC1000 at <paramref name="address"/> to shut down (REPORT_KILLALL sent to it alone).
        /// </summary>
        public void KillRFC1000(MiWiAddressStruct address)
        {
            SendMessageByShortAddress(address, new byte[] { 0x12, (byte)MiWiCommands.REPORT_KILLALL });
        }

        /// <summary>
        /// Tells every RFC1000 of the network to shut down (REPORT_KILLALL broadcast).
        /// </summary>
        public void KillAll()
        {
            // Unlike KillRFC1000, the broadcast form starts with 0x00 instead of 0x12.
            SendMessageByBroadcast(new byte[] { 0x00, (byte)MiWiCommands.REPORT_KILLALL });
        }

        public void ResetRoutes()
        {
            DebugOut.WriteLine(DebugMessageHeader, "sendng RESET_ROUTES command");
            SendMessageByBroadcast(new byte[] { 0x00, 0xD3 });
        }

        /// <summary>
        /// Broadcasts 0x00 0xE0 followed by the 8 bytes of MACAddress in BitConverter's machine
        /// byte order; WHOIS_RESPONSE replies are only logged in ParseMiWiPacket.
        /// </summary>
        public void WHOIS(UInt64 MACAddress)
        {
            //build a broadcast
            byte[] msg = new byte[10];
            msg[0] = 0x00;
            msg[1] = 0xe0;

            BitConverter.GetBytes(MACAddress).CopyTo(msg, 2);

            //send broadcast
            SendMessageByBroadcast(msg);
        }

        public void Ping(MiWiAddressStruct Address)
        {
            SendMessageByShortAddress(Address.PANID, Address.ShortAddress, new byte[] { 0x12, 0x49 });  // PKT_PING_REQUEST		
        }

        /// <summary>
        /// Type 2 packet being ANNOUNCE_ME (0x41) which will cause all listening devices to update their routing 
        /// tables with its LongAddress (or EPAddress).
        /// </summary>
        public void AnnounceMe()
        {
            // Layout is 0x12, 0x41, then MyAddress.Bytes from offset 2; CopyTo throws if those
            // bytes do not fit the 12 remaining positions.
            byte[] cbytCommand = new byte[14];
            cbytCommand[0] = 0x12;
            cbytCommand[1] = 0x41;

            MyAddress.Bytes.CopyTo(cbytCommand, 2);

            SendMessageByBroadcast(cbytCommand);
        }

        /// <summary>
        /// The 80-character check is on string length, before conversion to bytes. The packet is
        /// 0x12 0x12, then this module's long address bytes, then the message bytes.
        /// </summary>
        public void PushMessage(MiWiAddressStruct Address, string Message)
        {
            if (Message.Length > 80)
                throw new ArgumentOutOfRangeException("Message to send too long, 80 characters");

            List<Byte> Packet = new List<byte>();
            Packet.Add(0x12);
            Packet.Add(0x12);
            Packet.AddRange(MyAddress.LongAddressBytes);
            Packet.AddRange(Message.ToBytes());

            SendMessageByShortAddress(Address, Packet.ToArray());
        }

        /// <summary>
        /// Keys are the decimal string of the long address; returns null when the key is absent or
        /// its entry is not a MiWiDevice.
        /// </summary>
        private MiWiDevice GetDeviceByLongAddress(UInt64 LongAddress)
        {
            Device D = null;
            _attachedDevices.TryGetValue(LongAddress.ToString(), out D);
            return (D as MiWiDevice);
        }

        private void DebugTextRX(string strData)
        {
            DebugOut.Write(DebugMessageHeader, strData);
        }

        private void DebugTextRX(string format, params object[] args)
        {
            string s = String.Format(format, args);
            DebugTextRX(s);
        }

        /// <summary>
        /// A logger that finished configuring has its configuration cached under its long address,
        /// replacing any older entry, so a later AddOrUpdateLogger can restore it; unconfigured
        /// loggers are only logged. Its send queue is purged and its entry removed before the base
        /// class is told.
        /// </summary>
        protected override void OnLoggerRemoved(Device device)
        {
            lock (lockObj)
            {
                MiWiDevice tDevice = device as MiWiDevice;
                if (tDevice == null)
                    return;

                tDevice.PurgeSendQueue();

                if (tDevice.UpdatedConfiguration)
                {
                    if (_configCache.ContainsKey(tDevice.MyAddress.LongAddress))
                        _configCache[tDevice.MyAddress.LongAddress] = tDevice.Configuration;
                    else
                        _configCache.Add(tDevice.MyAddress.LongAddress, tDevice.Configuration);

                    DebugOut.WriteFormat(DebugMessageHeader, "Logger removed: {0}, {1}", tDevice.SerialNumber, tDevice.MyAddress);
                }
                else
                {
                    DebugOut.WriteFormat(DebugMessageHeader, "Unconfigured logger removed: {0}, {1}", tDevice.SerialNumber, tDevice.MyAddress);
                }

                // This manager keeps its loggers under their long address (AddOrUpdateLogger), so a
                // returning logger is made anew.
                lock (_attachedDevices)
                {
                    _attachedDevices.Remove(tDevice.MyAddress.LongAddress.ToString());
                }

                base.OnLoggerRemoved(device);
            }
        }

        /// <summary>
        /// An existing entry only gets its address refreshed. Otherwise a device is created for the
        /// model, any cached configuration is replayed into it once, and it is stored under its
        /// long address with AddedNew set. Returns null when the model is not supported; the
        /// exception, tagged with a serial from the first four long-address bytes, goes to
        /// ExceptionThrown.
        /// </summary>
        private MiWiDevice AddOrUpdateLogger(MiWiAddressStruct mwaAddress, ModelInformation ModelInfo, out bool AddedNew)
        {
            MiWiDevice tDevice = null;
            AddedNew = false;

            DebugTextRX("Model Reporting: Long Address: {0}", mwaAddress.ToLongString());

            lock (_attachedDevices)
            {
                if ((tDevice = GetDeviceByLongAddress(mwaAddress.LongAddress)) != null)
                {
                    if (tDevice.MyAddress.ShortAddress != mwaAddress.ShortAddress)
                    {
                        DebugTextRX("IPA of {0} changed by device from {1} to {2}", tDevice.SerialNumber, tDevice.MyAddress, mwaAddress);
                    }
                    tDevice.MyAddress = mwaAddress;
                    return tDevice;
                }

                try
                {
                    tDevice = (MiWiDevice)Device.GetNewLogger(ModelInfo, this, new CommandMiWi());

                    if (_configCache.ContainsKey(mwaAddress.LongAddress))
                    {
                        DebugOut.WriteLine("RFC1000", "Applying cached configuration to device " + mwaAddress.ToString());
                        // The whole cached array is replayed from offset 0 with block id 0, then
                        // removed from the cache so it is applied only once.
                        tDevice.ProcessWirelessPing(_configCache[mwaAddress.LongAddress], 0, 0, _configCache[mwaAddress.LongAddress].Length);
                        _configCache.Remove(mwaAddress.LongAddress);
                    }

                    tDevice.MyAddress = mwaAddress;
                    // Feeds the first four long-address bytes to the device as block 0x44, the
                    // same bytes used as the serial in the exception handler below.
                    tDevice.ProcessWirelessPing(mwaAddress.LongAddressBytes, 0, 0x44, 4);

                    DebugOut.WriteLine("RFC1000", $"New device with no cached configuration {tDevice.SerialNumber}");

                    if (!_attachedDevices.ContainsKey(mwaAddress.LongAddress.ToString()))
                    {
                        DebugOut.WriteLine("RFC1000", $"Device {tDevice.SerialNumber} not currently in the _attachedDevices list");

                        _attachedDevices.Add(mwaAddress.LongAddress.ToString(), tDevice);
                        AddedNew = true;
                    }
                    else
                    {
                        return _attachedDevices[mwaAddress.LongAddress.ToString()] as MiWiDevice;
                    }

                    DebugTextRX("New logger created: {0}, IPA={1}", tDevice.SerialNumber, tDevice.MyAddress);
                }
                catch (DeviceNotSupportedException x)
                {
                    if (x != null)
                    {
                        string s = SerialNumberConfigParameter.TranslateSerial4ToReading(mwaAddress.LongAddressBytes.ToList().GetRange(0, 4).ToArray());
                        x.AddSerial(s);
                    }
                    OnExceptionThrown(x);
                }
            }

            return tDevice;
        }

        /// <summary>
        /// The device keeps the address from its latest packet, so a short address reassigned by
        /// the network is picked up and logged here.
        /// </summary>
        private void UpdateDeviceShortAddress(MiWiDevice tDevice, MiWiAddressStruct mwaAddress)
        {
            if (tDevice.MyAddress.ShortAddress != mwaAddress.ShortAddress)
            {
                DebugTextRX("IPA of {0} changed by device from {1} to {2}", tDevice.SerialNumber, tDevice.MyAddress, mwaAddress);
            }
            tDevice.MyAddress = mwaAddress;
        }
        #endregion

        /// <summary>
        /// Packs queued packets into batches of at most MAX_MIWI_PACKET_SIZE bytes: one count byte,
        /// then for each packet a length byte (command bytes + 2), a sequence byte and the command
        /// bytes. Example: after one 40-byte command the batch holds 43 bytes; a 50-byte command
        /// adds 52 for 95 and fits, and a further 10-byte command would make 107, so the batch is
        /// sent first. An empty ToSend sends nothing.
        /// </summary>
        internal void ChildSendMessage(UInt64 SenderLongAddress, IEnumerable<TxPacket> ToSend)
        {
            var buffer = new List<byte>();
            byte numOfPackets = 0x00;

            //can write CommandBytes (how many bytes it is) and Message (byte [])
            buffer.Add(0);

            foreach (TxPacket Current in ToSend)
            {
                if ((buffer.Count + Current.Payload.CommandBytes.Count + 2) > MAX_MIWI_PACKET_SIZE)
                {
                    buffer[0] = numOfPackets;
                    ChildSendMessageEvent(SenderLongAddress, buffer.ToArray());
                    buffer.Clear();
                    buffer.Add(0);
                    numOfPackets = 0x00;
                }

                // A single command longer than 94 bytes can never fit a batch and throws, even if
                // earlier batches of this call were already sent.
                if ((Current.Payload.CommandBytes.Count) + 2 > MAX_MIWI_PACKET_SIZE)
                    throw new ArgumentOutOfRangeException("Send packet length is invalid");

                // The packet and the batch get the same sequence number, because only the
                // post-increment in the next step advances it.
                Current.AddSequence(SequenceNumber);

                buffer.Add((byte)(Current.Payload.CommandBytes.Count + 2));        //length includes sequenceNumber and type command
                buffer.Add(SequenceNumber++);
                buffer.AddRange(Current.Payload.CommandBytes);

                numOfPackets++;
            }

            //remaining packets to send
            if (numOfPackets > 0)
            {
                buffer[0] = numOfPackets;
                ChildSendMessageEvent(SenderLongAddress, buffer.ToArray());
            }
        }

        /// <summary>
        /// Prefixes the batch with 0x12 0x38 and sends it to the sender's current short address, so
        /// a batch of 96 bytes becomes 98 on the wire. An unknown sender throws MiWiException; a
        /// null stream drops the batch silently.
        /// </summary>
        private void ChildSendMessageEvent(UInt64 SenderLongAddress, byte[] message)
        {
            MiWiDevice tDev = GetDeviceByLongAddress(SenderLongAddress);

            byte[] buffer = new byte[message.Length + 2];

            buffer[0] = 0x12;
            buffer[1] = 0x38;

            message.CopyTo(buffer, 2);

            if (tDev != null)
            {
                if (_stream != null)
                {
                    _stream.SendCommandCollectResponse(mCommandSet.SendReportByShortAddress(tDev.MyAddress.PANID, tDev.MyAddress.ShortAddress, buffer));
                }
            }
            else
            {
                throw new MiWiException(VelleNix.Properties.ExceptionsRes.DeviceNotFound);
            }
        }


        public override string Type
        {
            get { return "AirPort"; }
        }
    }
}
