using System;
using System.Collections.Generic;
using System.Linq;
using VelleNix;
using VelleNix.Communications;
using Xunit;

namespace VelleNix.Tests
{
    public class CommandFramingTests
    {
        /// <summary>
        /// A port that records what is written and answers every frame with a set reply.
        /// </summary>
        private sealed class LoopbackStream : CommStream
        {
            private readonly Queue<byte> _rx = new Queue<byte>();
            private readonly byte[] _reply;

            internal LoopbackStream(byte[] reply) : base("TEST", eBaudRates.br9600)
            {
                _reply = reply;
            }

            internal List<byte> Written { get; } = new List<byte>();
            internal int FramesSent { get; private set; }

            internal override bool IsOpen => true;
            protected override int BytesToRead => _rx.Count;
            internal override void Open() { }
            internal override void Close() { }
            protected override void FlushInputBuffer() => _rx.Clear();
            protected override void FlushOutputBuffer() { }
            protected override void SetBaudRate() { }

            protected override void PortWrite(byte[] data, int offset, int count)
            {
                // The first write, or any write at offset 0, starts a new frame: the record
                // restarts and the reply is queued again, so FramesSent counts retries. Writes at
                // other offsets extend the current frame.
                if (Written.Count == 0 || offset == 0)
                {
                    FramesSent++;
                    Written.Clear();
                    foreach (byte b in _reply) _rx.Enqueue(b);
                }
                Written.AddRange(data.Skip(offset).Take(count));
            }

            protected override int PortRead(byte[] data, int offset, int count)
            {
                int n = 0;
                while (n < count && _rx.Count > 0) data[offset + n++] = _rx.Dequeue();
                return n;
            }
        }

        /// <summary>
        /// A HID port (the library's own read) whose reply comes one report per poll.
        /// </summary>
        private sealed class HidReportPort : USBHIDStreamBase
        {
            private readonly Queue<byte[]> _pending = new Queue<byte[]>();
            private readonly byte[][] _reports;

            internal HidReportPort(params byte[][] reports) : base("HID", "HID", eBaudRates.br9600)
            {
                _reports = reports;
            }

            /// <summary>
            /// Reflection reaches the base class's private input buffer so reports can be fed in as
            /// a device would; renaming the field breaks it.
            /// </summary>
            private List<byte> Input => (List<byte>)typeof(USBHIDStreamBase).GetField("mInputBuffer", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(this);

            internal override bool IsOpen => false;
            internal override void Open() { }
            internal override void Close() { }
            protected override void FlushInputBuffer() => Input.Clear();
            protected override void FlushOutputBuffer() { }
            protected override void PortWrite(byte[] data, int offset, int count)
            {
                // Every report of the reply is queued on each write.
                foreach (byte[] report in _reports) _pending.Enqueue(report);
            }

            protected override int BytesToRead
            {
                get
                {
                    // A report moves in only once the buffer is empty, so the whole reply takes
                    // several polls.
                    if (Input.Count == 0 && _pending.Count > 0) Input.AddRange(_pending.Dequeue());
                    return Input.Count;
                }
            }
        }

        /// <summary>
        /// The CRC covers the data followed by the serial, but only the data and the CRC go into
        /// the frame.
        /// </summary>
        private static byte[] WithCrc(byte[] data, byte[] serial)
        {
            var crc = new CRCGenerator(CRCGenerator.CRCType.CCITT).Generate(data.Concat(serial).ToArray());
            return data.Concat(crc).ToArray();
        }

        [Fact]
        public void EepromWriteIsFramedLittleEndianWithCrcAndValidatedReplyIsUnwrapped()
        {
            var serial = new byte[] { 1, 2, 3, 4 };
            var payload = new byte[] { 0x10, 0x20, 0x30 };
            var reply = WithCrc(new byte[] { 0x7E }, serial);
            var stream = new LoopbackStream(reply) { SerialBytes = serial };

            // 0x12345 needs more than 16 bits; the frame carries only 0x2345, low byte first.
            var command = new Command2000Series(true).WriteEEPROMData(0x12345, payload);
            command.ExpectedResponseLength = 1;
            command.ByteSendPauseDuration = 1;
            Assert.True(stream.SendCommandCollectResponse(command, out byte[] response));

            // command byte, address (low 16 bits, little-endian), count (little-endian), data, then the CRC
            // over the frame followed by the serial number, high byte first
            var body = new List<byte> { (byte)COMCommand.DEVICE_COMMAND_WRITE_EEPROM_DATA, 0x45, 0x23, 0x03, 0x00, 0x10, 0x20, 0x30 };
            Assert.Equal(WithCrc(body.ToArray(), serial), stream.Written.ToArray());
            Assert.Equal(new byte[] { 0x7E }, response);
        }

        [Fact]
        public void ReplyWithBadCrcIsRetriedThenRefused()
        {
            var reply = WithCrc(new byte[] { 0x7E }, new byte[0]);
            // Flipping the last CRC byte makes every attempt fail its check.
            reply[reply.Length - 1] ^= 0xFF;
            var stream = new LoopbackStream(reply);

            var command = new Command.CommandStruct(new byte[] { (byte)COMCommand.GetConfiguration }, 1, 0, 50, 3, true, false);
            Assert.False(stream.SendCommandCollectResponse(command, out byte[] response));
            // One frame per attempt, three in all, before the reply is refused.
            Assert.Equal(3, stream.FramesSent);
            // A refused reply gives an empty array, not null.
            Assert.Empty(response);
        }

        [Fact]
        public void ReplyOfACommandNotValidatedWithTheSerialIsCheckedWithoutIt()
        {
            var reply = WithCrc(new byte[] { 0x7E }, new byte[0]);
            var stream = new LoopbackStream(reply) { SerialBytes = new byte[] { 1, 2, 3, 4 } };

            var command = new Command.CommandStruct(new byte[] { (byte)COMCommand.GetConfiguration }, 1, 0, 50, 3, true, false);
            // The serial set on the stream stays out of this CRC, so the reply checks without it.
            Assert.True(stream.SendCommandCollectResponse(command, out byte[] response));
            Assert.Equal(new byte[] { 0x7E }, response);
        }

        [Fact]
        public void PacketReplyIsHandedOnWholeForThe2000SeriesPacketToCheck()
        {
            var serial = new byte[] { 1, 2, 3, 4 };
            var data = new byte[] { 0x11, 0x22, 0x33, 0x44 };
            // BitConverter uses the machine's byte order for the address and the length.
            var header = BitConverter.GetBytes(256).Concat(BitConverter.GetBytes((short)data.Length)).Concat(data).ToArray();
            var crc = new CRCGenerator(CRCGenerator.CRCType.CCITT).Generate(header.Concat(serial).ToArray());
            // The markers and CRC stay in the response; Packet2000Series checks them against the
            // serial.
            var reply = new byte[] { 0xAA, 0xAA }.Concat(header).Concat(crc).Concat(new byte[] { 0xBB, 0xBB }).ToArray();
            var stream = new LoopbackStream(reply) { SerialBytes = serial };

            var command = new Command2000Series(true).ReadPacket(256, data.Length);
            command.ByteSendPauseDuration = 0;
            Assert.True(stream.SendCommandCollectResponse(command, out byte[] response));

            var packet = new Device_2000Series.Packet2000Series(response, command.PerformValidation, serial);
            Assert.True(packet.PacketValid);
            Assert.Equal(data, packet.DataBytes);
        }

        [Fact]
        public void AReplyThatReachesAHidPortInSeveralReportsIsReadWhole()
        {
            using (var stream = new HidReportPort(new byte[] { 1, 2 }, new byte[] { 3, 4 }))
            {
                // Four reply bytes arrive as two 2-byte reports, and the read keeps polling until
                // all four are there.
                Assert.True(stream.SendCommandCollectResponse(new Command.CommandStruct(new byte[] { (byte)COMCommand.GetModelInfo }, 4, 0, 50, 1), out byte[] response));
                Assert.Equal(new byte[] { 1, 2, 3, 4 }, response);
            }
        }

        [Fact]
        public void AReplyReadAfterACommandSentWithNoReplyLengthReachesThePacketMonitor()
        {
            Device logger = Device.CreateVirtualDevice(Device.DeviceModel.Temp101);
            var stream = new LoggerDevice.LoggerStream(logger);
            var received = new List<byte>();
            stream.DataReceivedMonitor += data => received.AddRange(data);

            // As direct communication sends a typed command; its reply is read as it arrives.
            stream.SendCommandCollectResponse(new Command.CommandStruct(new byte[] { (byte)COMCommand.GetModelInfo }, 0, 0, 0, 1));
            // A command with reply length 0 leaves its reply unread; ReadData collects it and
            // hands it to DataReceivedMonitor.
            stream.ReadData();

            Assert.Equal(logger.ModelInformation.Bytes, received);
        }

        [Fact]
        public void PingerTakesOfflineALoggerThatNoLongerAnswersTheWake()
        {
            Device device = Device.CreateVirtualDevice(Device.DeviceModel.RHTemp2000);
            // An empty reply means the logger never answers the wake.
            device.StreamProvider = new LoggerDevice.Provider { Stream = new LoopbackStream(new byte[0]) };
            using (new DevicePingerEnhanced(device, true))
            {
                var waited = System.Diagnostics.Stopwatch.StartNew();
                // The pinger acts in the background, so the loop polls for up to 30 s rather than
                // sleeping a fixed time.
                while (device.COMConnected && waited.ElapsedMilliseconds < 30000)
                    System.Threading.Thread.Sleep(100);
            }
            Assert.False(device.COMConnected);
        }

        [Fact]
        public void CrcTestAcceptsOnlyAnIntactFrame()
        {
            var crc = new CRCGenerator(CRCGenerator.CRCType.CCITT);
            // CRC-16/CCITT (0x1021, start 0xFFFF) of "123456789" is 0x29B1
            var data = System.Text.Encoding.ASCII.GetBytes("123456789");
            Assert.Equal(new byte[] { 0x29, 0xB1 }, crc.Generate(data));
            // Test takes a frame with its CRC appended high byte first.
            var frame = data.Concat(crc.Generate(data)).ToArray();
            Assert.True(crc.Test(frame));
            // A single flipped bit must fail the check.
            frame[3] ^= 0x01;
            Assert.False(crc.Test(frame));

            // CRC-32 (IEEE) of the same text is 0xCBF43926, also high byte first
            var crc32 = new CRCGenerator(CRCGenerator.CRCType.CRC32);
            Assert.Equal(new byte[] { 0xCB, 0xF4, 0x39, 0x26 }, crc32.Generate(data));
            Assert.True(crc32.Test(data.Concat(crc32.Generate(data)).ToArray()));
        }
    }
}
