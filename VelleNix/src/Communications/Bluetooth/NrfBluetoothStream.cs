/*
 * Carries command traffic to a device over Bluetooth Low Energy GATT, along with RSSI, battery
 * level, real-time reading and SMP bootloader channels. Open connects and looks up the data and
 * device services; the characteristic property setters subscribe to notifications as a side
 * effect, so Close only assigns null to each one. Incoming data notifications are CRC-checked and
 * sequence-checked, and their payload bytes are queued in _dataBuffer, which PortRead and
 * GetNextDataPacketReceived drain. Bootloader messages are split into MTU-sized writes, and their
 * notifications fill _mcumgrBuffer and complete a TaskCompletionSource that WaitForReceive waits
 * on with a timeout. Async GATT calls are blocked on rather than awaited, so these members run
 * synchronously.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using InTheHand.Bluetooth;
using VelleNix.Communications.Bluetooth.Smp;
using VelleNix.Properties;

namespace VelleNix.Communications.Bluetooth
{
    internal class NrfBluetoothStream : CommStream
    {
        private readonly string _address;
        /// <summary>
        /// Holds only the payload bytes of accepted data packets; the packet id byte and the CRC
        /// are stripped before anything is queued here.
        /// </summary>
        private readonly BlockingCollection<byte> _dataBuffer = new BlockingCollection<byte>();
        /// <summary>
        /// Holds raw bootloader notification bytes with no framing removed;
        /// SendBootloaderCommandCollectResponse parses the SMP header itself.
        /// </summary>
        private readonly BlockingCollection<byte> _mcumgrBuffer = new BlockingCollection<byte>();

        private BluetoothDevice _device;
        private GattCharacteristic _sendCharacteristic;
        private GattCharacteristic _receiveCharacteristic;
        private GattCharacteristic _reservedCharacteristic;
        private GattCharacteristic _batteryLevelCharacteristic;
        private GattCharacteristic _readingCharacteristic;
        private GattCharacteristic _bootloaderCharacteristic;

        /// <summary>
        /// Replaced by each WaitForReceive call and completed by McuMgrCharacteristic_ValueChanged
        /// when any bootloader notification arrives.
        /// </summary>
        private TaskCompletionSource<bool> _getMcuMgrPacketTask;

        /// <summary>
        /// True while ReceiveCharacteristic_ValueChanged is validating a packet, so
        /// GetNextDataPacketReceived can wait for that packet before draining the buffer.
        /// </summary>
        private bool _waitForPacket;
        /// <summary>
        /// Id of the last accepted packet; null means the next packet is accepted whatever its id.
        /// PortWrite resets it before each send.
        /// </summary>
        private byte? _lastPacketId;
        /// <summary>
        /// Command most recently sent; the receive handler reads its ValidateWithSerialOnReceive
        /// flag to decide what the CRC covers.
        /// </summary>
        private Command.CommandStruct _command;

        private static readonly CRCGenerator _crcGenerator = new CRCGenerator(CRCGenerator.CRCType.CCITT);
        private static readonly Guid _dataServiceGuid = Guid.Parse("101FCA52-415C-0E92-DEC5-D7B3E959DC73");
        private static readonly Guid _dataSendGuid = Guid.Parse("841B83C7-04B3-49B7-972B-9674A7A89FFB");
        private static readonly Guid _dataReceiveGuid = Guid.Parse("DB087E64-34BA-4E40-8CD9-D06C72B5E71C");
        private static readonly Guid _deviceServiceGuid = Guid.Parse("3A7E1EF9-5341-11EA-8D77-2E728CE88125");
        private static readonly Guid _rssiGuid = Guid.Parse("3A7E351A-5341-11EA-8D77-2E728CE88125");
        private static readonly Guid _batteryLevelGuid = Guid.Parse("3A7E37B4-5341-11EA-8D77-2E728CE88125");
        private static readonly Guid _realTimeReadingGuid = Guid.Parse("3A7E3890-5341-11EA-8D77-2E728CE88125");
        private static readonly Guid _bootloaderServiceGuid = Guid.Parse("8D53DC1D-1DB7-4CD3-868B-8A527460AA84");
        private static readonly Guid _bootloaderCharacteristicGuid = Guid.Parse("DA2E7828-FBCE-4E01-AE9E-261174997C48");

        /// <summary>
        /// Used as the failure limit in Open, as the resend count for bootloader messages and as
        /// the attempt count for bootloader service discovery.
        /// </summary>
        private static int _maxRetries = 3;

        /// <summary>
        /// How long WaitForReceive waits for a single bootloader notification.
        /// </summary>
        private static readonly TimeSpan _bootloaderResponseTimeout = TimeSpan.FromSeconds(10);

        internal event BluetoothDataChangedEventHandler RssiChanged;
        internal event BluetoothDataChangedEventHandler BatteryLevelChanged;
        internal event BluetoothRealTimeReadingsReceivedEventHandler ReadingsReceived;

        /// <summary>
        /// _device starts null and is resolved from the address the first time Open runs.
        /// </summary>
        internal NrfBluetoothStream(BluetoothDevice device, string address) : base(CommTypeRes.Bluetooth)
        {
            _address = address;
        }

        private GattCharacteristic SendCharacteristic { get => _sendCharacteristic; set => _sendCharacteristic = value; }
        /// <summary>
        /// Assigning unhooks the handler and stops notifications on the old characteristic, then
        /// hooks and starts them on the new one. Failures while stopping are logged (unless
        /// filtered by LogCharacteristicException) and swallowed, but a failure starting
        /// notifications propagates to the caller, for example out of Open. Assigning the same
        /// instance again stops and restarts its notifications.
        /// </summary>
        private GattCharacteristic ReceiveCharacteristic
        {
            get => _receiveCharacteristic;
            set
            {
                if (_receiveCharacteristic != null)
                {
                    _receiveCharacteristic.CharacteristicValueChanged -= ReceiveCharacteristic_ValueChanged;
                    try
                    {
                        _receiveCharacteristic.StopNotificationsAsync().GetAwaiter().GetResult();
                    }
                    catch (Exception ex)
                    {
                        if (LogCharacteristicException(ex))
                        {
                            DebugOut.Write(DebugOut.ErrorKey, $"{Name} Exception in ReceivedCharacteristic: {ex.GetBaseException().Message}");
                        }
                    }
                }
                _receiveCharacteristic = value;
                if (_receiveCharacteristic != null)
                {
                    _receiveCharacteristic.CharacteristicValueChanged += ReceiveCharacteristic_ValueChanged;
                    _receiveCharacteristic.StartNotificationsAsync().GetAwaiter().GetResult();
                }
            }
        }
        /// <summary>
        /// Same subscribe and unsubscribe pattern as ReceiveCharacteristic, backed by
        /// _reservedCharacteristic and routed to RssiCharacteristic_ValueChanged.
        /// </summary>
        private GattCharacteristic RssiCharacteristic
        {
            get => _reservedCharacteristic;
            set
            {
                if (_reservedCharacteristic != null)
                {
                    _reservedCharacteristic.CharacteristicValueChanged -= RssiCharacteristic_ValueChanged;
                    try
                    {
                        _reservedCharacteristic.StopNotificationsAsync().GetAwaiter().GetResult();
                    }
                    catch (Exception ex)
                    {
                        if (LogCharacteristicException(ex))
                        {
                            DebugOut.Write(DebugOut.ErrorKey, $"{Name} Exception in RssiCharacteristic: {ex.GetBaseException().Message}");
                        }
                    }
                }
                _reservedCharacteristic = value;
                if (_reservedCharacteristic != null)
                {
                    _reservedCharacteristic.CharacteristicValueChanged += RssiCharacteristic_ValueChanged;
                    _reservedCharacteristic.StartNotificationsAsync().GetAwaiter().GetResult();
                }
            }
        }
        private GattCharacteristic BatteryLevelCharacteristic
        {
            get => _batteryLevelCharacteristic;
            set
            {
                if (_batteryLevelCharacteristic != null)
                {
                    _batteryLevelCharacteristic.CharacteristicValueChanged -= BatteryLevelCharacteristic_ValueChanged;
                    try
                    {
                        _batteryLevelCharacteristic.StopNotificationsAsync().GetAwaiter().GetResult();
                    }
                    catch (Exception ex)
                    {
                        if (LogCharacteristicException(ex))
                        {
                            DebugOut.Write(DebugOut.ErrorKey, $"{Name} Exception in BatteryLevelCharacteristic: {ex.GetBaseException().Message}");
                        }
                    }
                }
                _batteryLevelCharacteristic = value;
                if (_batteryLevelCharacteristic != null)
                {
                    _batteryLevelCharacteristic.CharacteristicValueChanged += BatteryLevelCharacteristic_ValueChanged;
                    _batteryLevelCharacteristic.StartNotificationsAsync().GetAwaiter().GetResult();
                }
            }
        }
        private GattCharacteristic ReadingCharacteristic
        {
            get => _readingCharacteristic;
            set
            {
                if (_readingCharacteristic != null)
                {
                    _readingCharacteristic.CharacteristicValueChanged -= ReadingCharacteristic_ValueChanged;
                    try
                    {
                        _readingCharacteristic.StopNotificationsAsync().GetAwaiter().GetResult();
                    }
                    catch (Exception ex)
                    {
                        if (LogCharacteristicException(ex))
                        {
                            DebugOut.Write(DebugOut.ErrorKey, $"{Name} Exception in ReadingCharacteristic: {ex.GetBaseException().Message}");
                        }
                    }
                }
                _readingCharacteristic = value;
                if (_readingCharacteristic != null)
                {
                    _readingCharacteristic.CharacteristicValueChanged += ReadingCharacteristic_ValueChanged;
                    _readingCharacteristic.StartNotificationsAsync().GetAwaiter().GetResult();
                }
            }
        }

        /// <summary>
        /// Null until Open has resolved a device; SendBootloaderCommandCollectResponse reads .Value
        /// and so needs a device first.
        /// </summary>
        internal int? Mtu
        {
            get
            {
                if (_device is null)
                {
                    return null;
                }
                return _device.Gatt.Mtu;
            }
        }

        internal override string Name => _address;

        internal override bool IsOpen
        {
            get
            {
                if (_device is null)
                {
                    return false;
                }
                return _device.Gatt.IsConnected;
            }
        }

        internal override string CommType => CommTypeRes.Bluetooth;

        /// <summary>
        /// Counts only decoded payload bytes waiting in _dataBuffer, not raw notification bytes.
        /// </summary>
        protected override int BytesToRead => _dataBuffer.Count;

        /// <summary>
        /// Runs the connection loop on a long-running task and blocks until it finishes, so an
        /// exception thrown inside the loop surfaces to the caller through GetResult. The loop ends
        /// as soon as the GATT connection reports connected.
        /// </summary>
        internal override void Open()
        {
            Task.Factory.StartNew(() =>
            {
                var i = 0;
                while (!IsOpen)
                {
                    // i counts failed attempts, so with _maxRetries 3 the loop throws when i
                    // reaches 4, after four counted failures. An unpaired device throws at once.
                    if (i > _maxRetries || _device?.IsPaired == false)
                    {
                        throw new InterfaceException(ExceptionsRes.DeviceIOFailed);
                    }
                    if (_device is null)
                    {
                        _device = BluetoothDevice.FromIdAsync(_address).Result;
                        if (_device is null)
                        {
                            DebugOut.Write(DebugOut.ErrorKey, $"{Name} Unable to get BluetoothDevice");
                            i++;
                            continue;
                        }
                    }
                    try
                    {
                        // The handler is removed before connecting so the += after a successful
                        // pass never registers it twice across retries.
                        _device.GattServerDisconnected -= Device_Disconnected;
                        _device.Gatt.ConnectAsync().GetAwaiter().GetResult();
                    }
                    catch (ObjectDisposedException)
                    {
                        // A disposed device object is dropped so the next pass fetches a fresh
                        // one; this does not count toward the retry limit.
                        _device = null;
                        continue;
                    }

                    if (!_device.Gatt.IsConnected)
                    {
                        DebugOut.Write(DebugOut.ErrorKey, $"{Name} Unable to connect to BluetoothDevice Gatt");
                        i++;
                        continue;
                    }

                    var dataService = _device.Gatt.GetPrimaryServiceAsync(_dataServiceGuid).Result;
                    if (dataService is null)
                    {
                        DebugOut.Write(DebugOut.ErrorKey, $"{Name} Unable to get data service");
                        i++;
                        continue;
                    }
                    // The data characteristics are assigned before the device service is checked;
                    // if that check fails, the next pass reassigns them and the setters stop the
                    // old notifications first.
                    SendCharacteristic = dataService.GetCharacteristicAsync(_dataSendGuid).Result;
                    ReceiveCharacteristic = dataService.GetCharacteristicAsync(_dataReceiveGuid).Result;

                    var deviceService = _device.Gatt.GetPrimaryServiceAsync(_deviceServiceGuid).Result;
                    if (deviceService is null)
                    {
                        DebugOut.Write(DebugOut.ErrorKey, $"{Name} Unable to get device service");
                        i++;
                        continue;
                    }
                    RssiCharacteristic = deviceService.GetCharacteristicAsync(_rssiGuid).Result;
                    BatteryLevelCharacteristic = deviceService.GetCharacteristicAsync(_batteryLevelGuid).Result;
                    ReadingCharacteristic = deviceService.GetCharacteristicAsync(_realTimeReadingGuid).Result;

                    DebugOut.Write(DebugOut.ErrorKey, $"{Name} Connected");
                    _device.GattServerDisconnected += Device_Disconnected;
                    // Counting the successful pass is harmless: the while condition now sees
                    // IsOpen true and the loop exits.
                    i++;
                    continue;
                }
            },
            TaskCreationOptions.LongRunning)
            .GetAwaiter().GetResult();
        }

        /// <summary>
        /// Setting each characteristic to null runs its setter, which unhooks handlers and stops
        /// notifications before the device is disconnected.
        /// </summary>
        internal override void Close()
        {
            ReceiveCharacteristic = null;
            SendCharacteristic = null;
            RssiCharacteristic = null;
            BatteryLevelCharacteristic = null;
            ReadingCharacteristic = null;
            BootloaderCharacteristic = null;
            // Errors while disconnecting or disposing are swallowed so Close always ends with
            // _device null, and the next Open starts from a fresh lookup.
            if (_device != null)
            {
                try
                {
                    _device.GattServerDisconnected -= Device_Disconnected;
                    _device.Gatt.Disconnect();
                    _device.Dispose();
                }
                catch { }
            }
            _device = null;
        }
        /// <summary>
        /// TryTake never blocks, so this discards only the bytes queued at the moment it runs.
        /// </summary>
        protected override void FlushInputBuffer()
        {
            while (_dataBuffer.TryTake(out _)) ;
        }
        protected override void FlushOutputBuffer()
        {
            //No output buffer on windows
        }
        internal override bool Wake() => true;

        /// <summary>
        /// Reopens the connection if needed, then resets _lastPacketId so the first packet received
        /// after this send sets the new sequence baseline. Write errors are logged and not
        /// rethrown, so the caller sees no failure and must rely on the response timeout.
        /// </summary>
        protected override void PortWrite(byte[] buffer, int offset, int count)
        {
            if (!IsOpen)
            {
                Open();
            }
            try
            {
                DebugOut.WriteBytes(DebugOut.ByteComKey, $"{Name} Sending", buffer);
                _lastPacketId = null;
                Task.Factory.StartNew(() =>
                {
                    SendCharacteristic?.WriteValueWithoutResponseAsync(buffer).GetAwaiter().GetResult();
                },
                TaskCreationOptions.LongRunning).GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                DebugOut.Write(DebugOut.ErrorKey, $"{Name} Exception sending serial bytes: {ex.GetBaseException().Message}");
            }
        }

        /// <summary>
        /// Take blocks without a timeout until each requested byte arrives, so this always returns
        /// count.
        /// </summary>
        protected override int PortRead(byte[] data, int offset, int count)
        {
            for (var i = 0; i < count; i++)
            {
                data[offset + i] = _dataBuffer.Take();
            }
            return count;
        }
        protected override void SetBaudRate()
        {
            //windows does not require us to set the baudrate
        }

        /// <summary>
        /// Records the command before the base class sends it, so the receive handler can tell
        /// whether SerialBytes belong in the CRC.
        /// </summary>
        internal override bool SendCommandCollectResponse(Command.CommandStruct command, out byte[] response)
        {
            _command = command;
            return base.SendCommandCollectResponse(command, out response);
        }
        /// <summary>
        /// Sends the command up to command.Retries times, stopping at the first attempt after which
        /// any payload byte is queued, then waits for an in-progress packet to finish and returns
        /// everything queued. If nothing arrives on any attempt, the result is an empty array.
        /// </summary>
        internal byte[] GetNextDataPacketReceived(Command.CommandStruct command)
        {
            var response = new List<byte>();
            _command = command;

            ValidateCommand(ref command);

            for (var i = 0; i < command.Retries; i++)
            {
                FlushInputBuffer();
                Write(command.CommandBytes.ToArray(), 0, command.CommandBytes.Count);

                // The timeout is measured from just after the write; for example, a
                // ByteReceiveTimeout of 500 gives roughly fifty 10 ms polls before the next
                // attempt.
                var timeoutTime = DateTime.UtcNow;
                while (BytesToRead == 0)
                {
                    if (DateTime.UtcNow - timeoutTime > TimeSpan.FromMilliseconds(command.ByteReceiveTimeout))
                    {
                        break;
                    }
                    Thread.Sleep(10);
                }
                if (BytesToRead > 0)
                {
                    break;
                }
            }

            //wait for full packet to be received
            while (_waitForPacket)
            {
                Thread.Sleep(10);
            }

            //copy buffer since we're clearing it next
            while (_dataBuffer.TryTake(out var data))
            {
                // Draining with TryTake returns whatever has been queued, possibly bytes from
                // several packets.
                response.Add(data);
            }

            return response.ToArray();
        }

        private void Device_Disconnected(object sender, EventArgs e)
        {
            DebugOut.Write(DebugOut.ErrorKey, $"{Name} BluetoothLowEnergyDevice_DeviceDisconnected");
        }

        /// <summary>
        /// Each notification is laid out as payload bytes, then one packet id byte, then the CRC.
        /// Only packets whose CRC matches and whose id follows the previous one are queued, with
        /// both trailer parts removed.
        /// </summary>
        private void ReceiveCharacteristic_ValueChanged(object sender, GattCharacteristicValueChangedEventArgs e)
        {
            if (e.Error != null)
            {
                DebugOut.Write(DebugOut.ErrorKey, $"{Name} Exception in ReceivedCharacteristic: {e.Error.GetBaseException().Message}");
                return;
            }
            if (e.Value is null)
            {
                return;
            }
            DebugOut.WriteBytes(DebugOut.ByteComKey, $"{Name} Receiving", e.Value);
            Console.WriteLine(string.Join(" ", e.Value.Select(ex => ex.ToString("X2")).ToArray()) ?? string.Empty);

            // Values this short are dropped before _waitForPacket is set, so no waiter is held up
            // by them.
            if (e.Value.Length < 3)
            {
                DebugOut.Write(DebugOut.ErrorKey, string.Format("{0} insufficient number of bytes ({1}) received", Name, e.Value.Length));
                return;
            }

            _waitForPacket = true;

            // If the CRC length were 2, a 6-byte value would give three payload bytes, the packet
            // id at index 3, and the CRC in bytes 4 and 5.
            var crc = e.Value.Skip(e.Value.Length - _crcGenerator.Length).Take(_crcGenerator.Length);
            var checksumPart = e.Value.Take(e.Value.Length - _crcGenerator.Length).ToArray();

            byte packetId;

            byte[] crcedData = checksumPart;
            // When the command asks for it, SerialBytes are appended to the bytes covered by the
            // CRC, so the device must have included them when computing its checksum.
            if (_command.ValidateWithSerialOnReceive)
            {
                crcedData = (crcedData.Concat(SerialBytes)).ToArray();
            }

            var checksum = _crcGenerator.Generate(crcedData);

            if (!crc.SequenceEqual(checksum))
            {
                DebugOut.Write(DebugOut.ErrorKey, $"{Name} CRC checksum did not match");
                _waitForPacket = false;
                return;
            }
            // The packet id is the last byte before the CRC.
            packetId = checksumPart.Last();

            // The byte cast lets ids wrap around: after 255 the next accepted id is 0.
            if (_lastPacketId is null)
            {
                _lastPacketId = packetId;
            }
            else if ((byte)(_lastPacketId + 1) == packetId)
            {
                _lastPacketId = packetId;
            }
            else
            {
                // A rejected packet leaves _lastPacketId unchanged, so a later packet carrying the
                // expected id can still be accepted.
                DebugOut.Write(DebugOut.ErrorKey, $"{Name} Packet out of order expected: {packetId}");
                _waitForPacket = false;
                return;
            }

            // Skipping the final byte of checksumPart strips the packet id, leaving only payload
            // for _dataBuffer.
            foreach (var c in checksumPart.Take(checksumPart.Length - 1))
            {
                _dataBuffer.Add(c);
            }
            _waitForPacket = false;
        }
        private void RssiCharacteristic_ValueChanged(object sender, GattCharacteristicValueChangedEventArgs e)
        {
            DebugOut.WriteBytes(DebugOut.ByteComKey, $"{Name} Rssi data received", e.Value);
            RssiChanged?.Invoke(new BluetoothDataEventArgs(e.Value));
        }

        private void BatteryLevelCharacteristic_ValueChanged(object sender, GattCharacteristicValueChangedEventArgs e)
        {
            DebugOut.WriteBytes(DebugOut.ByteComKey, $"{Name} BatteryLevel data received", e.Value);
            BatteryLevelChanged?.Invoke(new BluetoothDataEventArgs(e.Value));
        }

        private void ReadingCharacteristic_ValueChanged(object sender, GattCharacteristicValueChangedEventArgs e)
        {
            DebugOut.WriteBytes(DebugOut.ByteComKey, $"{Name} ReadingCharacteristic data received", e.Value);

            // Subscribers may fill in AcknowledgeReadingsReceived and ResponseData on these args;
            // the handler reads them back after the event returns.
            var args = new BluetoothRealTimeReadingEventArgs(e.Value);
            ReadingsReceived?.Invoke(args);

            // An acknowledgement is written back to the same characteristic only when requested
            // and non-empty, and the handler blocks until that write completes.
            if (args.AcknowledgeReadingsReceived
                && (args.ResponseData != null && args.ResponseData.Length != 0))
            {
                Task.Factory.StartNew(() =>
                {
                    ReadingCharacteristic.WriteValueWithoutResponseAsync(args.ResponseData).GetAwaiter().GetResult();
                },
                TaskCreationOptions.LongRunning).GetAwaiter().GetResult();

                DebugOut.WriteBytes(DebugOut.ByteComKey, $"{Name} Ack for ReadingCharacteristic data sent", args.ResponseData);
            }
        }

        /// <summary>
        /// Returns false, suppressing the log, for ObjectDisposedException,
        /// PlatformNotSupportedException, and one specific HResult.
        /// </summary>
        private bool LogCharacteristicException(Exception ex)
        {
            return !(ex is ObjectDisposedException || ex is PlatformNotSupportedException || ex.HResult == unchecked((int)0x800704C7));
        }

        /// <summary>
        /// Closing first tears down notifications and the connection; clearing the events then
        /// drops any remaining subscribers.
        /// </summary>
        public override void Dispose()
        {
            Close();

            RssiChanged = null;
            BatteryLevelChanged = null;
            ReadingsReceived = null;

            base.Dispose();
        }

        /// <summary>
        /// Unlike the other characteristic setters, this one stops notifications before unhooking
        /// its handler. A null assignment makes InitializeMcuMgr look the characteristic up again.
        /// </summary>
        private GattCharacteristic BootloaderCharacteristic
        {
            get => _bootloaderCharacteristic;
            set
            {
                if (_bootloaderCharacteristic != null)
                {
                    try
                    {
                        _bootloaderCharacteristic.StopNotificationsAsync().GetAwaiter().GetResult();
                    }
                    catch (Exception ex)
                    {
                        if (LogCharacteristicException(ex))
                        {
                            DebugOut.Write(DebugOut.ErrorKey, $"Exception in BootloaderCharacteristic: {ex.GetBaseException().Message}");
                        }
                    }
                    _bootloaderCharacteristic.CharacteristicValueChanged -= McuMgrCharacteristic_ValueChanged;
                }
                _bootloaderCharacteristic = value;
                if (_bootloaderCharacteristic != null)
                {
                    _bootloaderCharacteristic.CharacteristicValueChanged += McuMgrCharacteristic_ValueChanged;
                    _bootloaderCharacteristic.StartNotificationsAsync().GetAwaiter().GetResult();
                }
            }
        }

        /// <summary>
        /// Serializes header plus payload, writes it in chunks, then reads an 8-byte SMP header
        /// whose bytes 2 and 3 give the body length, and waits until that many further bytes have
        /// arrived. Any missing response or short body triggers a full resend, up to _maxRetries
        /// times, before a BootloaderException is thrown.
        /// </summary>
        internal T SendBootloaderCommandCollectResponse<T>(SmpMessage<T> message) where T : SmpResponse
        {
            var messageBytes = message.Header.ToBytes().Concat(message.Payload).ToArray();

            // The 3 bytes subtracted are the ATT write header. For example, an MTU of 247 gives
            // 244-byte chunks, so a 600-byte message is sent as 244, 244 and 112 bytes.
            var maxPayloadLength = this.Mtu.Value - 3;

            for (var i = 0; i < _maxRetries; i++)
            {
                while (_mcumgrBuffer.TryTake(out var packet)) ;

                for (var messageByteIndex = 0; messageByteIndex < messageBytes.Length;)
                {
                    var sendLength = Math.Min(maxPayloadLength, messageBytes.Length - messageByteIndex);

                    var payload = new byte[sendLength];
                    Array.Copy(messageBytes, messageByteIndex, payload, 0, sendLength);
                    // Advancing by the full chunk size overshoots on the last chunk, which ends
                    // the loop.
                    messageByteIndex += maxPayloadLength;

                    // After a reconnect the old characteristic belongs to the previous connection,
                    // so it is cleared to force rediscovery on the next line.
                    if (!IsOpen)
                    {
                        Open();
                        BootloaderCharacteristic = null;
                    }

                    InitializeMcuMgr();

                    BootloaderCharacteristic.WriteValueWithoutResponseAsync(payload).GetAwaiter().GetResult();

                    DebugOut.WriteBytes(DebugOut.ByteComKey, $"Sending to Mcumgr", payload);
                }

                // Eight bytes are needed before the header can be parsed.
                if (!WaitForReceive() || _mcumgrBuffer.Count < 8)
                {
                    DebugOut.Write(DebugOut.ErrorKey, $"No packet received from Mcumgr");
                    continue;
                }

                var receiveBuffer = new List<byte>();
                for (var j = 0; j < 8; j++)
                {
                    _mcumgrBuffer.TryTake(out var packetByte);
                    receiveBuffer.Add(packetByte);
                }
                // The length is big-endian; for example, bytes 0x01 and 0x10 give 272 body bytes.
                var expectedLength = (ushort)((receiveBuffer[2] << 8) + receiveBuffer[3]);

                // Each WaitForReceive returns on the next notification, so this loop keeps waiting
                // one chunk at a time until the body is complete or a wait times out.
                while (_mcumgrBuffer.Count < expectedLength)
                {
                    if (!WaitForReceive())
                    {
                        DebugOut.Write(DebugOut.ErrorKey, $"No packet received from Mcumgr");
                        break;
                    }
                }
                while (_mcumgrBuffer.TryTake(out var packetByte))
                {
                    receiveBuffer.Add(packetByte);
                }

                // A short body is discarded and the whole message is resent, since the buffer is
                // cleared at the start of the next attempt.
                if (receiveBuffer.Count - 8 < expectedLength)
                {
                    DebugOut.Write(DebugOut.ByteComKey, $"Not all packets for message received expected: {expectedLength + 8} received: {receiveBuffer.Count}");
                    continue;
                }

                return SmpResponse.Parse<T>(receiveBuffer.ToArray());
            }
            throw new BootloaderBase.BootloaderException(ExceptionsRes.FailedToCommunicateWithBootloader);
        }

        /// <summary>
        /// Returns at once if the characteristic is already known. Otherwise it tries up to
        /// _maxRetries times to find the bootloader service and its characteristic, keeping the
        /// service once found, and throws if either is still missing.
        /// </summary>
        private void InitializeMcuMgr()
        {
            if (BootloaderCharacteristic != null)
            {
                return;
            }
            GattService bootloaderService = null;
            for (var i = 0; i < _maxRetries; i++)
            {
                if (bootloaderService is null)
                {
                    bootloaderService = _device.Gatt.GetPrimaryServiceAsync(_bootloaderServiceGuid).Result;
                    if (bootloaderService is null)
                    {
                        continue;
                    }
                }

                BootloaderCharacteristic = bootloaderService.GetCharacteristicAsync(_bootloaderCharacteristicGuid).Result;
                if (BootloaderCharacteristic != null)
                {
                    break;
                }
            }
            if (bootloaderService is null || BootloaderCharacteristic is null)
            {
                throw new BootloaderBase.BootloaderException(ExceptionsRes.FailedToCommunicateWithBootloader);
            }
        }

        /// <summary>
        /// Creates a fresh completion source each call, so only notifications arriving after this
        /// point complete the wait. Returns false after the timeout.
        /// </summary>
        private bool WaitForReceive()
        {
            _getMcuMgrPacketTask = new TaskCompletionSource<bool>();
            var timerCancellationTokenSource = new CancellationTokenSource();

            // ContinueWith lets the timer task complete normally even after it is cancelled, so
            // WhenAny always resolves to one of the two tasks.
            var timerTask = Task.Delay(_bootloaderResponseTimeout, timerCancellationTokenSource.Token).ContinueWith(b => { });

            var success = Task.WhenAny(_getMcuMgrPacketTask.Task, timerTask).Result == _getMcuMgrPacketTask.Task;

            if (success)
            {
                timerCancellationTokenSource.Cancel();
            }

            return success;
        }

        /// <summary>
        /// Appends every notification byte to _mcumgrBuffer unchanged and completes the current
        /// wait; TrySetResult does nothing if that wait was already completed.
        /// </summary>
        private void McuMgrCharacteristic_ValueChanged(object sender, GattCharacteristicValueChangedEventArgs e)
        {
            if (e.Error != null)
            {
                DebugOut.Write(DebugOut.ErrorKey, "Exception in " + Name + " McuMgrCharacteristic: " + e.Error.GetBaseException().Message);
                return;
            }
            if (e.Value is null)
            {
                return;
            }
            DebugOut.WriteBytes(DebugOut.ByteComKey, $"Reading from Mcumgr", e.Value);
            foreach (var b in e.Value)
            {
                _mcumgrBuffer.Add(b);
            }
            _getMcuMgrPacketTask?.TrySetResult(true);
        }
    }
}
