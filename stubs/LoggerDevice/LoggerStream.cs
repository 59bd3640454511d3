// Stand-in for a data logger on a port (this machine has none): a CommStream that answers the
// library's own commands from its own state (model information, the configuration image as written,
// the readings in its memory, its present reading). A device is not rebuilt here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using VelleNix;
using VelleNix.Communications;

[assembly: InternalsVisibleTo("VelleNix.Tests")]
[assembly: InternalsVisibleTo("LORRIRIA.Tests")]

namespace LoggerDevice
{
    /// <summary>
    /// A logger on a port, made from a device of its model: answers the wake with its command
    /// set's byte, hands out its model information, configuration image, the readings in its
    /// memory (from the big-endian address of the 101's packet request, or as the 2000 series' packet) and its
    /// present reading.
    /// A written parameter lands in the image where the model keeps it, an EEPROM write's data at
    /// its address (little-endian in bytes 1-2, count in bytes 3-4, data from byte 5); a written stop date
    /// also stops it (the running bit 6 of the status word, as the 2000 series reads it).
    /// </summary>
    internal sealed class LoggerStream : CommStream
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
                case COMCommand.ReadPacket:
                    reply = _wake == (byte)WakeResponse.AA_101 ? Memory.Skip(f.Skip(1).Aggregate(0, (a, b) => a << 8 | b)) : Packet(f[1] | f[2] << 8 | f[3] << 16 | f[4] << 24, f[5] | f[6] << 8);
                    break;
                case COMCommand.ReadValue: reply = Present; break;
                case COMCommand.DEVICE_COMMAND_WRITE_EEPROM_DATA: f.Skip(5).Take(f[3] | f[4] << 8).ToList().CopyTo(Configuration, f[1] | f[2] << 8); break;
                default:
                    if (_locations.TryGetValue(f[0], out location)) f.Skip(1).ToList().CopyTo(Configuration, location);
                    if (f[0] == (byte)COMCommand.WriteStopDate) Configuration[0] &= 0xBF;
                    break;
            }
            foreach (byte b in reply ?? Enumerable.Empty<byte>()) _rx.Enqueue(b);
        }

        /// <summary>
        /// A 2000-series packet of the memory from the address: AA AA, the address (4 bytes) and length (2 bytes)
        /// little-endian, the data, a CRC-CCITT over those and the stream's serial number bytes, BB BB.
        /// </summary>
        private IEnumerable<byte> Packet(int address, int length)
        {
            List<byte> body = BitConverter.GetBytes(address).Concat(BitConverter.GetBytes((short)length))
                .Concat(Memory.Skip(address).Concat(new byte[length]).Take(length)).ToList();
            byte[] crc = CRC.Generate(body.Concat(SerialBytes).ToList());
            return new byte[] { 0xAA, 0xAA }.Concat(body).Concat(crc).Concat(new byte[] { 0xBB, 0xBB });
        }
    }

    /// <summary>
    /// Hands a device the logger's stream, as an interface provider does.
    /// </summary>
    internal sealed class Provider : ICOMStreamProvider
    {
        public string Type => "TEST";
        public CommStream Stream { get; set; }
        public void DeviceSignalExit(Device device) { }
    }
}
