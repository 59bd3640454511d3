using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using VelleNix.Communications;
using VelleNix.Configuration;
using Xunit;

namespace VelleNix.Tests
{
    public class DeviceOperationTests
    {
        /// <summary>
        /// A logger on a port, made from a device of its model: answers the wake with its command
        /// set's byte, hands out its model information, configuration image, the readings in its
        /// memory (from the big-endian address of the packet request) and its present reading.
        /// A written parameter lands in the image where the model keeps it; a written stop date
        /// also stops it (the running bit 6 of the status word, as the 2000 series reads it).
        /// </summary>
        private sealed class LoggerStream : CommStream
        {
            private readonly Queue<byte> _rx = new Queue<byte>();
            private readonly byte _wake;
            private readonly byte[] _modelInfo;
            private readonly Dictionary<byte, int> _locations;
            private List<byte> _frame;

            internal LoggerStream(Device logger, WakeResponse wake = WakeResponse.AA_101) : base("TEST", eBaudRates.br9600)
            {
                _wake = (byte)wake;
                _modelInfo = logger.ModelInformation.Bytes;
                Configuration = (byte[])logger.Configuration.Clone();
                _locations = logger.ConfigParameters.Where(p => p != null && p.AssociatedCommand != 0)
                    .GroupBy(p => (byte)p.AssociatedCommand).ToDictionary(g => g.Key, g => g.First().Location);
            }

            internal byte[] Configuration { get; }
            internal byte[] Memory { get; set; } = new byte[0];
            internal byte[] Present { get; set; } = new byte[0];
            internal List<List<byte>> Frames { get; } = new List<List<byte>>();

            internal override bool IsOpen => true;
            protected override int BytesToRead { get { Answer(); return _rx.Count; } }
            internal override void Open() { }
            internal override void Close() { }
            protected override void FlushInputBuffer() => _rx.Clear();
            protected override void FlushOutputBuffer() { }
            protected override void SetBaudRate() { }

            protected override void PortWrite(byte[] data, int offset, int count)
            {
                if (offset == 0)
                {
                    Answer();
                    Frames.Add(_frame = new List<byte>());
                }
                _frame.AddRange(data.Skip(offset).Take(count));
            }

            protected override int PortRead(byte[] data, int offset, int count)
            {
                int n = 0;
                while (n < count && _rx.Count > 0) data[offset + n++] = _rx.Dequeue();
                return n;
            }

            /// <summary>
            /// Acts on the frame written last, once the host reads or sends the next one.
            /// </summary>
            private void Answer()
            {
                List<byte> f = _frame;
                _frame = null;
                if (f == null) return;
                IEnumerable<byte> reply = null;
                int location;
                switch ((COMCommand)f[0])
                {
                    case COMCommand.DEVICE_COMMAND_WAKE: reply = new[] { _wake }; break;
                    case COMCommand.GetModelInfo: reply = _modelInfo; break;
                    case COMCommand.GetConfiguration: reply = Configuration; break;
                    case COMCommand.ReadPacket: reply = Memory.Skip(f.Skip(1).Aggregate(0, (a, b) => a << 8 | b)); break;
                    case COMCommand.ReadValue: reply = Present; break;
                    default:
                        if (_locations.TryGetValue(f[0], out location)) f.Skip(1).ToList().CopyTo(Configuration, location);
                        if (f[0] == (byte)COMCommand.WriteStopDate) Configuration[0] &= 0xBF;
                        break;
                }
                foreach (byte b in reply ?? Enumerable.Empty<byte>()) _rx.Enqueue(b);
            }
        }

        private sealed class Provider : ICOMStreamProvider
        {
            public string Type => "TEST";
            public CommStream Stream { get; set; }
            public void DeviceSignalExit(Device device) { }
        }

        private static Device Temp101(int address = 0)
        {
            Device logger = Device.CreateVirtualDevice(ModelInformation.CreateDefaultModelInfo(Device.DeviceModel.Temp101).Bytes, new byte[64]);
            ((AddressConfigParameter)logger.ConfigParameters[ConfigTypes.Address]).Value = (uint)address;
            return logger;
        }

        private static Device Attach(Device logger, LoggerStream stream)
        {
            Device device = Device.CreateVirtualDevice(logger.ModelInformation.Bytes, logger.Configuration);
            device.StreamProvider = new Provider { Stream = stream };
            return device;
        }

        /// <summary>
        /// Searches the port as the program's interface providers do and gives the logger found.
        /// </summary>
        private static Device Find(LoggerStream stream)
        {
            var provider = new SingleDeviceProvider(stream);
            Device found = null;
            using (var attached = new ManualResetEventSlim())
            {
                provider.LoggerAttached += d => { found = d; attached.Set(); };
                provider.Enabled = true;
                Assert.True(attached.Wait(10000));
            }
            return found;
        }

        /// <summary>
        /// A running RHTemp2000 (unprotected 2000-series command set) with its ID and serial number.
        /// </summary>
        private static LoggerStream RunningRHTemp2000()
        {
            Device logger = Device.CreateVirtualDevice(Device.DeviceModel.RHTemp2000);
            logger.ID = "FOUND";
            ((SerialNumberConfigParameter)logger.ConfigParameters[ConfigTypes.SerialNumber]).Value = "123456789";
            logger.Configuration[0] |= 0x40;
            return new LoggerStream(logger, WakeResponse.BB_2000Unprotected);
        }

        [Fact]
        public void SearchFindsTheLoggerOnThePortAndReadsItsModelAndConfiguration()
        {
            Device device = Find(RunningRHTemp2000());

            Assert.IsType<RHTemp2000>(device);
            Assert.Equal("123456789", device.SerialNumber);
            Assert.Equal("FOUND", device.ID);
            Assert.True(device.IsRunning);
            Assert.True(device.COMConnected);
        }

        [Fact]
        public void StopWritesTheStopDateAndTheLoggerReadsAsStopped()
        {
            Device device = Find(RunningRHTemp2000());

            DateTime before = DateTime.Now.AddSeconds(-1);
            device.Stop();

            Assert.False(device.IsRunning);
            Assert.InRange(device.StopDate, before, DateTime.Now);
            Assert.False(device.IsBusy);
        }

        [Fact]
        public void StartWritesOnlyTheChangedSettingsInsideTheConfigurationWindowThenTheStartDelay()
        {
            Device logger = Temp101();
            var stream = new LoggerStream(logger);
            Device device = Attach(logger, stream);

            Device settings = device.Clone();
            settings.ID = "NEWID";
            device.Start(false, settings);

            byte[] commands = stream.Frames.Select(f => f[0]).Where(c => c != (byte)COMCommand.DEVICE_COMMAND_WAKE).ToArray();
            Assert.Equal(new[]
            {
                (byte)COMCommand.GetConfiguration,
                (byte)COMCommand.ToggleConfig,
                (byte)COMCommand.WriteDeviceID,
                (byte)COMCommand.WriteStartDelay,
                (byte)COMCommand.ToggleConfig,
                (byte)COMCommand.GetConfiguration,
            }, commands);
            List<byte> idFrame = stream.Frames.Single(f => f[0] == (byte)COMCommand.WriteDeviceID);
            Assert.Equal("NEWID", System.Text.Encoding.ASCII.GetString(idFrame.Skip(1).Take(5).ToArray()));
            Assert.Equal("NEWID", device.ID);
            Assert.False(device.IsBusy);
        }

        [Fact]
        public void DownloadReadsTheMemoryUpToTheWriteAddressIntoADataset()
        {
            // 25, 10 and -5 °C in 1/256 °C; the byte after the write address is no reading
            Device logger = Temp101(6);
            var stream = new LoggerStream(logger) { Memory = new byte[] { 0x19, 0x00, 0x0A, 0x00, 0xFB, 0x00, 0x77 } };
            Device device = Attach(logger, stream);

            Assert.True(device.HasData);
            Dataset dataset = device.Download(false);

            Assert.Equal(new[] { 25.0, 10.0, -5.0 }, dataset.Readings.Select(r => r.ChannelValues[0].Value));
            Assert.False(device.IsBusy);
        }

        [Fact]
        public void RealtimeReadsThePresentValueFromTheLoggerUntilStopped()
        {
            Device logger = Temp101();
            Device device = Attach(logger, new LoggerStream(logger) { Present = new byte[] { 0x19, 0x00 } });
            double value = double.NaN;
            using (var read = new ManualResetEventSlim())
            {
                device.RealTimeReadingCompleted += (s, e) => { value = e.Readings[0].ChannelValues[0].Value; read.Set(); };
                device.StartRealtime(1);
                Assert.True(read.Wait(5000));
                device.StopRealtime();
            }

            Assert.Equal(25.0, value);
            Assert.False(device.IsRealtimeReading);
        }
    }
}
