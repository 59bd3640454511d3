using System.Collections.Generic;
using System.Linq;
using LoggerDevice;
using VelleNix.Communications;
using Xunit;

namespace VelleNix.Tests
{
    /// <summary>
    /// The high-temperature and 1000-series families' jobs as the program runs them.
    /// </summary>
    public class HiTempHunt2Tests
    {
        /// <summary>
        /// A 1000-series logger on a port: answers the wake, its configuration image and the
        /// calibration reading (command 122, with its CRC); records each frame written.
        /// </summary>
        private sealed class CalibrationPort : CommStream
        {
            private readonly Queue<byte> _rx = new Queue<byte>();
            private readonly byte[] _configuration;
            private List<byte> _frame;

            internal CalibrationPort(byte[] configuration) : base("TEST", eBaudRates.br9600)
            {
                _configuration = configuration;
            }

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

            private void Answer()
            {
                List<byte> f = _frame;
                _frame = null;
                if (f == null) return;
                IEnumerable<byte> reply = null;
                switch (f[0])
                {
                    case (byte)COMCommand.DEVICE_COMMAND_WAKE: reply = new byte[] { (byte)WakeResponse.AA_101 }; break;
                    case (byte)COMCommand.DEVICE_COMMAND_GET_CONFIG: reply = _configuration; break;
                    case 122:
                        byte[] raw = { 0x10, 0x20, 0x30, 0x40, 0x08, 0x52 };
                        reply = raw.Concat(CRC.Generate(raw.Concat(SerialBytes).ToArray()));
                        break;
                }
                foreach (byte b in reply ?? Enumerable.Empty<byte>()) _rx.Enqueue(b);
            }
        }

        [Fact]
        public void RevisionTwoLoggersAreMadeForTheRevisionsTheFactoryPicksThemFor()
        {
            // The factory's thresholds: a PR140 up to major 5 and above it, a HiTemp140 above 8, a TC101A above 3.
            Assert.IsType<PR140>(Device.CreateVirtualDevice((int)Device.DeviceModel.PR140, "REV5.0", 0, "MEM128K"));
            Assert.IsType<Definitions.Series1000.PR140R2>(Device.CreateVirtualDevice((int)Device.DeviceModel.PR140, "REV6.0", 0, "MEM128K"));
            Assert.IsType<Definitions.Series1000.HiTemp140R2>(Device.CreateVirtualDevice((int)Device.DeviceModel.HiTemp140, "REV9.0", 0, "MEM128K"));
            Assert.IsType<Definitions.Series101AR.TC101A22>(Device.CreateVirtualDevice((int)Device.DeviceModel.TC101A, "REV4.0", 0, "MEM128K"));
        }

        [Fact]
        public void APR140R2CalibrationReadingIsAskedForWithItsCrc()
        {
            // A PR140 of firmware 6 (the revision-2 board); the linearisation page asks it for its
            // raw pressure and temperature.
            Device device = Device.CreateVirtualDevice((int)Device.DeviceModel.PR140, "REV6.0", 0, "MEM128K");
            device.CommandSet = new Command { ConfigurationLength = device.Configuration.Length };
            var port = new CalibrationPort(device.Configuration);
            device.StreamProvider = new Provider { Stream = port };

            ((IPressureLinearisationDevice)device).GetCalibrationReading();

            // As the PR140 and the passivation command send their validated commands.
            List<byte> sent = port.Frames.Last(f => f[0] == 122);
            Assert.Equal(new byte[] { 122 }.Concat(port.CRC.Generate(new byte[] { 122 }.Concat(port.SerialBytes).ToArray())), sent);
        }
    }
}
