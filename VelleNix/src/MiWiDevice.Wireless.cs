using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using VelleNix.Communications;
using VelleNix.Communications.MiWi;
using VelleNix.Configuration;
using VelleNix.Helpers;
using VelleNix.Properties;

namespace VelleNix
{
    /// <summary>
    /// Whose network a wireless logger belongs to.
    /// </summary>
    internal enum BelongsEnum
    {
        /// <summary>Not claimed by any computer.</summary>
        Null,
        /// <summary>Claimed by this computer.</summary>
        Me,
        /// <summary>Claimed by another computer.</summary>
        NotMe,
    }

    /// <summary>
    /// Whether a wireless logger keeps its contacts with the network.
    /// </summary>
    internal enum enumDeviceOnlineStatus
    {
        /// <summary>The logger made its last contact on time.</summary>
        InRange,
        /// <summary>The logger missed its contact.</summary>
        Unreachable,
        /// <summary>The older name of <see cref="Unreachable"/>.</summary>
        LOST_CONTACT = Unreachable,
    }

    /// <summary>
    /// The wireless side of a MiWi logger: its addresses, the time to its next contact, and the
    /// queue of commands that wait for that contact. The MiWi manager drives it: it hands in the
    /// pings and replies the logger sends and ticks it once a second.
    /// </summary>
    internal abstract partial class MiWiDevice : IWirelessDevice
    {
        private readonly List<TxPacket> _sendQueue = new List<TxPacket>();
        private byte[] _debugInfo = new byte[0];
        private bool _packetSendSuspended = true;
        private uint _lastAlarmReportValue;
        private AirStream _airStream;

        /// <summary>
        /// Configuration bytes asked for in one message; the reply fits one radio packet.
        /// </summary>
        private const int ConfigurationReplyLength = 64;

        /// <summary>
        /// Raised when the logger reports that an alarm became active, or that its alarm was
        /// silenced.
        /// </summary>
        internal event EventHandler<WirelessAlarmEventArgs> WirelessAlarm;

        /// <summary>
        /// Network address of the logger.
        /// </summary>
        internal MiWiAddressStruct MyAddress { get; set; }

        /// <summary>
        /// Address of the coordinator the logger reports to.
        /// </summary>
        internal MiWiAddressStruct MyEndPointAddress { get; set; }

        /// <summary>
        /// Whose network the logger belongs to.
        /// </summary>
        internal BelongsEnum BelongsTo { get; private set; }

        /// <summary>
        /// True when this computer has claimed the logger.
        /// </summary>
        public bool IsMine => BelongsTo == BelongsEnum.Me;

        /// <summary>
        /// In range while the logger's next contact is still to come; unreachable once it is due
        /// and no contact came.
        /// </summary>
        internal enumDeviceOnlineStatus OnlineStatus => TimeToNextContact > 0 ? enumDeviceOnlineStatus.InRange : enumDeviceOnlineStatus.Unreachable;

        /// <summary>
        /// Seconds until the logger next contacts the network (its update interval after each
        /// contact, counted down once a second).
        /// </summary>
        internal double TimeToNextContact { get; private set; }

        /// <summary>
        /// True while queued commands must wait; the manager releases a few devices at a time.
        /// </summary>
        internal bool PacketSendSuspended
        {
            get { return _packetSendSuspended; }
            set { _packetSendSuspended = value; }
        }

        internal bool SendQueueEmpty
        {
            get { lock (_sendQueue) return _sendQueue.Count == 0; }
        }

        /// <summary>
        /// True once the whole configuration has come from the logger.
        /// </summary>
        internal bool UpdatedConfiguration { get; private set; }

        private MiWiManager Manager => StreamProvider as MiWiManager;

        /// <summary>
        /// Takes <paramref name="length"/> bytes of a ping from <paramref name="sourceOffset"/> into
        /// the configuration at <paramref name="configLocation"/>. A ping is a contact: the time to
        /// the next one starts again and the queued commands go out.
        /// </summary>
        internal void ProcessWirelessPing(byte[] data, int sourceOffset, int configLocation, int length)
        {
            CheckInitializeConfiguration();
            Array.Copy(data, sourceOffset, Configuration, configLocation, length);
            if (configLocation == 0 && length >= Configuration.Length)
            {
                UpdatedConfiguration = true;
            }
            MiWiWirelessStatusConfigParameter status = ConfigParameters[ConfigTypes.WirelessStatus] as MiWiWirelessStatusConfigParameter;
            TimeToNextContact = status != null ? status.SlowUpdateInterval : 0;
            SendQueuedPackets();
        }

        internal void ProcessDebugInfo(byte[] payload)
        {
            _debugInfo = (byte[])payload.Clone();
        }

        internal string GetDebugInfo()
        {
            return BitConverter.ToString(_debugInfo);
        }

        /// <summary>
        /// The logger acknowledged the command sent with <paramref name="sequenceNumber"/>.
        /// </summary>
        internal void ReceiveACK(byte sequenceNumber)
        {
            TxPacket acknowledged;
            lock (_sendQueue)
            {
                acknowledged = _sendQueue.FirstOrDefault(p => p.SeqNum.Contains(sequenceNumber));
                if (acknowledged != null)
                {
                    _sendQueue.Remove(acknowledged);
                }
            }
            acknowledged?.PacketSucceed();
        }

        /// <summary>
        /// Drops every queued command; each one is reported as failed.
        /// </summary>
        internal void PurgeSendQueue()
        {
            TxPacket[] purged;
            lock (_sendQueue)
            {
                purged = _sendQueue.ToArray();
                _sendQueue.Clear();
            }
            foreach (TxPacket packet in purged)
            {
                packet.PacketFail();
            }
        }

        /// <summary>
        /// Once a second: counts down to the next contact and fails the commands whose time ran out.
        /// </summary>
        internal void ProcessLoggerTimeTasks()
        {
            if (TimeToNextContact > 0)
            {
                TimeToNextContact--;
            }
            List<TxPacket> expired;
            lock (_sendQueue)
            {
                expired = _sendQueue.Where(p => p.Expired || (p.SendMode == TxPacket.enumSendMode.TimeofExpiration && p.SendTime < DateTime.UtcNow)).ToList();
                foreach (TxPacket packet in expired)
                {
                    _sendQueue.Remove(packet);
                }
            }
            foreach (TxPacket packet in expired)
            {
                packet.PacketFail();
            }
        }

        /// <summary>
        /// Claims the logger for this computer's network.
        /// </summary>
        internal void Claim()
        {
            MiWiManager manager = Manager;
            if (manager == null)
            {
                return;
            }
            Enqueue(new TxPacket(((CommandMiWi)CommandSet).Claim(manager.MyAddress), (sender, e) =>
            {
                if (((TxPacket)sender).Succeeded)
                {
                    BelongsTo = BelongsEnum.Me;
                    OnPropertyChanged(nameof(IsMine));
                }
            }));
        }

        /// <summary>
        /// The logger reports this computer's radio as the coordinator it reports to: it is on this
        /// network, so it is mine (unless it was released here).
        /// </summary>
        internal void OnMyNetwork()
        {
            if (BelongsTo == BelongsEnum.Null)
            {
                BelongsTo = BelongsEnum.Me;
                OnPropertyChanged(nameof(IsMine));
            }
        }

        /// <summary>
        /// Gives the logger up: once it acknowledged, it is not this computer's, so the manager
        /// does not claim it back.
        /// </summary>
        internal void Release()
        {
            Enqueue(new TxPacket(((CommandMiWi)CommandSet).Release(), (sender, e) =>
            {
                if (((TxPacket)sender).Succeeded)
                {
                    BelongsTo = BelongsEnum.NotMe;
                    OnPropertyChanged(nameof(IsMine));
                }
            }));
        }

        /// <summary>
        /// Sets the device ID and queues its write for the logger's next contact.
        /// </summary>
        internal void UpdateDeviceID(string newID)
        {
            ID = newID;
            ConfigurationParameter deviceID = ConfigParameters[ConfigTypes.DeviceID];
            deviceID.UpdateBytes();
            Enqueue(new TxPacket(CommandSet.WriteConfigParameter(deviceID)));
        }

        /// <summary>
        /// Silences the logger's alarms: the silenced acknowledgement, carrying the value of the
        /// logger's last alarm report, goes out with its next contact.
        /// </summary>
        internal void SilenceAlarms()
        {
            Enqueue(new TxPacket(((CommandMiWi)CommandSet).ACKAlarmSilenced(_lastAlarmReportValue)));
        }

        /// <summary>
        /// Asks the logger for its configuration over the radio, a part at a time from the start;
        /// each reply asks for the next part (<see cref="AddIncomingPacket"/>).
        /// </summary>
        internal override void UpdateConfiguration()
        {
            UpdatedConfiguration = false;
            RequestConfiguration(0);
        }

        private void RequestConfiguration(int offset)
        {
            Enqueue(new TxPacket(((CommandMiWi)CommandSet).GetConfiguration(offset, Math.Min(ConfigurationReplyLength, CommandSet.ConfigurationLength - offset))));
        }

        /// <summary>
        /// Real time over the radio: the logger is told to report a reading every
        /// <paramref name="readingRate"/> seconds (its wireless status, sent with its next contact).
        /// </summary>
        public override void StartRealtime(int readingRate, DateTime firstStartSampleDate)
        {
            base.StartRealtime(readingRate, firstStartSampleDate);
            WriteWirelessStatus((ushort)readingRate, true);
        }

        /// <summary>
        /// The logger is told to stop reporting its readings.
        /// </summary>
        public override void StopRealtime()
        {
            base.StopRealtime();
            WriteWirelessStatus(WirelessStatus.SlowUpdateInterval, false);
        }

        private void WriteWirelessStatus(ushort interval, bool reportEnabled)
        {
            WirelessStatus.SlowUpdateInterval = interval;
            WirelessStatus.ReportEnabled = reportEnabled;
            Enqueue(new TxPacket(CommandSet.WriteConfigParameter(WirelessStatus)));
        }

        /// <summary>
        /// A packet the logger sent in reply to a command. An alarm report (alarm active or alarm
        /// silenced) is acknowledged with the four bytes that follow its code and raises
        /// <see cref="WirelessAlarm"/>. A reading report (code, reading time in device seconds,
        /// the reading's bytes) is raised as a real-time reading and acknowledged with its time; a
        /// configuration reply (code, offset low byte first, count, the bytes) lands at its offset.
        /// Other reports have nothing that reads them and are not kept.
        /// </summary>
        internal void AddIncomingPacket(RxPacket packet)
        {
            MiWiCommands report = packet.Payload.Length > 0 ? (MiWiCommands)packet.Payload[0] : MiWiCommands.REPORT_TYPE_MIWI_STACK;
            if (report == MiWiCommands.REPORT_TXM_READING || report == MiWiCommands.REPORT_TXM_READING_ENH || report == MiWiCommands.REPORT_TXM_READING_WITH_WRAP)
            {
                DateTime time = BitConverter.ToUInt32(packet.Payload, 1).ToMTTime();
                ReadingValue reading = TranslateRealTimeReading(packet.Payload.Skip(5).Take(ReadingByteLength).ToArray());
                reading.TimeStamp = time.ToLocalTime();
                Enqueue(new TxPacket(((CommandMiWi)CommandSet).ACKReading(true, time)));
                SendQueuedPackets();
                OnRealTimeReadingCompleted(new MiWiRealTimeReadingsRetrievedEventArgs(new[] { reading }, packet.Payload));
                return;
            }
            if (report == MiWiCommands.REPORT_TXM_CONFIGURATION_SEND)
            {
                int end = BitConverter.ToUInt16(packet.Payload, 1) + packet.Payload[3];
                if (end < CommandSet.ConfigurationLength)
                    RequestConfiguration(end);
                ProcessWirelessPing(packet.Payload, 4, end - packet.Payload[3], packet.Payload[3]);
                if (end >= CommandSet.ConfigurationLength)
                {
                    UpdateConfigurationParameters();
                    UpdatedConfiguration = true;
                }
                return;
            }
            if (report == MiWiCommands.REPORT_TXM_ALARM_ACTIVE || report == MiWiCommands.REPORT_TXM_ALARM_SILENCED)
            {
                bool triggered = report == MiWiCommands.REPORT_TXM_ALARM_ACTIVE;
                _lastAlarmReportValue = packet.Payload.Length >= 5 ? BitConverter.ToUInt32(packet.Payload, 1) : 0;
                CommandMiWi commands = (CommandMiWi)CommandSet;
                Enqueue(new TxPacket(triggered ? commands.ACKAlarm(_lastAlarmReportValue) : commands.ACKAlarmSilenced(_lastAlarmReportValue)));
                SendQueuedPackets();
                WirelessAlarm?.Invoke(this, new WirelessAlarmEventArgs(triggered, packet.ArrivalTime));
            }
        }

        /// <summary>
        /// The logger is reached over the air, not through the radio stick (the manager's stream):
        /// what an operation writes (start, stop, reset, settings) is queued and goes out with the
        /// logger's next contact, as its claim does.
        /// </summary>
        internal override CommStream Stream => Manager == null ? base.Stream : _airStream ?? (_airStream = new AirStream(this));

        /// <summary>
        /// A wireless start: the wrap and trigger-edge choices of <paramref name="device"/> that
        /// differ from the logger's go out first (ToggleWrap, ToggleTriggerEdge), then the start.
        /// </summary>
        public override void Start(bool delayStart, Device device)
        {
            WriteChoices(device);
            base.Start(delayStart, device);
        }

        /// <summary>
        /// A wireless settings write: the wrap and trigger-edge choices of <paramref name="device"/>
        /// that differ from the logger's go out first, then the settings.
        /// </summary>
        internal override void WriteSettings(Device device)
        {
            WriteChoices(device);
            base.WriteSettings(device);
        }

        private void WriteChoices(Device device)
        {
            CommandMiWi commands = (CommandMiWi)CommandSet;
            if (device.IsWrapEnabled != IsWrapEnabled)
            {
                Enqueue(new TxPacket(commands.ToggleWrap(device.IsWrapEnabled)));
            }
            if (device.StatusFlags.TriggerEdge != StatusFlags.TriggerEdge)
            {
                Enqueue(new TxPacket(commands.ToggleTriggerEdge(device.StatusFlags.TriggerEdge)));
            }
        }

        /// <summary>
        /// A wireless reset: the logger is told to reset its download to now (ResetDownload).
        /// </summary>
        protected override void ResetDevice()
        {
            OnStatusChanged(Resources.ResettingDevice);
            Enqueue(new TxPacket(((CommandMiWi)CommandSet).ResetDownload(DateTime.UtcNow)));
            UpdateConfiguration();
        }

        /// <summary>
        /// The time zone and start date go out over the air (an immediate start starts now). The
        /// 2000-series override sets the logger's clock by timing its writes to the second and reads
        /// each write back, which a logger reached only at its contacts (every 10 - 60 s) cannot do.
        /// </summary>
        protected override void WriteStartDate(bool armImmediate, LaunchDateTimeZoneConfigParameter ltParam, StartDateConfigParameter sdParam, TimeConfigParameter startParam = null)
        {
            if (!armImmediate)
            {
                sdParam.Value = DateTime.UtcNow;
            }
            if (ltParam != null)
            {
                Enqueue(new TxPacket(CommandSet.WriteConfigParameter(ltParam)));
            }
            Enqueue(new TxPacket(CommandSet.WriteConfigParameter(sdParam)));
        }

        /// <summary>
        /// Queues <paramref name="packet"/> and waits until the logger acknowledged it; throws when
        /// it failed or its time ran out.
        /// </summary>
        protected void CompleteCommand(TxPacket packet)
        {
            using (ManualResetEvent done = new ManualResetEvent(false))
            {
                Enqueue(new TxPacket(packet.Payload, packet.SendTime, packet.SendMode, (sender, e) =>
                {
                    if (((TxPacket)sender).Succeeded)
                    {
                        packet.PacketSucceed();
                    }
                    else
                    {
                        packet.PacketFail();
                    }
                    done.Set();
                }, packet.SendImmediate));
                done.WaitOne();
            }
            if (!packet.Succeeded)
            {
                throw new TimeoutException(ExceptionsRes.DeviceNotReady);
            }
        }

        /// <summary>
        /// The logger's port over the air: a command is queued for the logger's next contact and
        /// sent again with each contact until the logger acknowledges it (or it expires); no reply
        /// is read over it.
        /// </summary>
        private sealed class AirStream : CommStream
        {
            private readonly MiWiDevice _device;

            internal AirStream(MiWiDevice device) : base("MiWi")
            {
                _device = device;
            }

            internal override bool IsOpen => true;
            protected override int BytesToRead => 0;
            internal override void Open() { }
            internal override void Close() { }
            protected override void FlushInputBuffer() { }
            protected override void FlushOutputBuffer() { }
            protected override void SetBaudRate() { }
            protected override void PortWrite(byte[] data, int offset, int count) { }
            protected override int PortRead(byte[] data, int offset, int count) => 0;
            internal override bool Wake() => true;

            internal override bool SendCommandCollectResponse(Command.CommandStruct command)
            {
                _device.Enqueue(new TxPacket(command));
                return true;
            }

            internal override bool SendCommandCollectResponse(Command.CommandStruct command, out byte[] response)
            {
                response = new byte[0];
                return false;
            }
        }

        private void Enqueue(TxPacket packet)
        {
            lock (_sendQueue)
            {
                _sendQueue.Add(packet);
            }
        }

        /// <summary>
        /// Hands the queued commands to the manager, which sends them to the logger in batches.
        /// </summary>
        private void SendQueuedPackets()
        {
            MiWiManager manager = Manager;
            TxPacket[] toSend;
            lock (_sendQueue)
            {
                if (manager == null || PacketSendSuspended || _sendQueue.Count == 0)
                {
                    return;
                }
                toSend = _sendQueue.ToArray();
            }
            foreach (TxPacket packet in toSend)
            {
                packet.IncrementRetry();
            }
            manager.ChildSendMessage(MyAddress.LongAddress, toSend);
            PacketSendSuspended = true;
        }
    }
}
