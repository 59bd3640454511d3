using System.Collections.Generic;
using System.Linq;
using VelleNix.Communications;
using Xunit;

namespace VelleNix.Tests
{
    public class DeviceOperationTests
    {
        /// <summary>
        /// A logger on a port: answers the wake command and hands out its configuration image;
        /// every other command is only recorded.
        /// </summary>
        private sealed class LoggerStream : CommStream
        {
            private readonly Queue<byte> _rx = new Queue<byte>();
            private readonly byte[] _configuration;

            internal LoggerStream(byte[] configuration) : base("TEST", eBaudRates.br9600)
            {
                _configuration = configuration;
            }

            internal List<List<byte>> Frames { get; } = new List<List<byte>>();

            internal override bool IsOpen => true;
            protected override int BytesToRead => _rx.Count;
            internal override void Open() { }
            internal override void Close() { }
            protected override void FlushInputBuffer() => _rx.Clear();
            protected override void FlushOutputBuffer() { }
            protected override void SetBaudRate() { }

            protected override void PortWrite(byte[] data, int offset, int count)
            {
                if (offset == 0)
                {
                    Frames.Add(new List<byte>());
                    if (data[0] == (byte)COMCommand.DEVICE_COMMAND_WAKE)
                        _rx.Enqueue((byte)WakeResponse.AA_101);
                    else if (data[0] == (byte)COMCommand.GetConfiguration)
                        foreach (byte b in _configuration) _rx.Enqueue(b);
                }
                Frames[Frames.Count - 1].AddRange(data.Skip(offset).Take(count));
            }

            protected override int PortRead(byte[] data, int offset, int count)
            {
                int n = 0;
                while (n < count && _rx.Count > 0) data[offset + n++] = _rx.Dequeue();
                return n;
            }
        }

        private sealed class Provider : ICOMStreamProvider
        {
            public string Type => "TEST";
            public CommStream Stream { get; set; }
            public void DeviceSignalExit(Device device) { }
        }

        [Fact]
        public void StartWritesOnlyTheChangedSettingsInsideTheConfigurationWindowThenTheStartDelay()
        {
            byte[] modelInfo = ModelInformation.CreateDefaultModelInfo(Device.DeviceModel.Temp101).Bytes;
            Device device = Device.CreateVirtualDevice(modelInfo, new byte[64]);
            var stream = new LoggerStream(new byte[64]);
            device.StreamProvider = new Provider { Stream = stream };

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
            Assert.False(device.IsBusy);
        }
    }
}
