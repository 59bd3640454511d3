using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace VelleNix.Communications
{
    /// <summary>
    /// Base class of every port a device is reached through (serial, USB, HID, Tibbo, Bluetooth).
    /// The derived streams move bytes; this class frames a command, sends it, collects the reply,
    /// checks its CRC and retries.
    /// </summary>
    internal abstract class CommStream : IDisposable
    {
        private eBaudRates _baudRate;
        private bool _isBusy;
        private bool _continuousFlash;

        /// <summary>
        /// Time between two bursts of the continuous flash, in milliseconds.
        /// </summary>
        protected const int FLASH_TIMER_INTERVAL = 1000;

        /// <summary>
        /// CRC appended to validated commands and checked on validated replies.
        /// </summary>
        protected internal CRCGenerator CRC { get; set; } = new CRCGenerator(CRCGenerator.CRCType.CCITT);

        /// <summary>
        /// Held while a command goes out and its reply comes in, so only one user talks on the port.
        /// </summary>
        protected readonly Mutex COMAccesslock = new Mutex();

        /// <summary>
        /// Time the last bytes were written.
        /// </summary>
        protected DateTime LastSentByte = DateTime.MinValue;

        /// <summary>
        /// Timer of the continuous flash; null while it is off.
        /// </summary>
        protected Timer FlashTimer;

        /// <summary>
        /// Raised when bytes arrive on the port.
        /// </summary>
        internal event DataReceivedHandler Changed;

        /// <summary>
        /// Raised with the bytes of each frame sent (for the packet monitor).
        /// </summary>
        internal event MonitorEvent DataSentMonitor;

        /// <summary>
        /// Raised with the bytes of each reply received (for the packet monitor).
        /// </summary>
        internal event MonitorEvent DataReceivedMonitor;

        /// <summary>
        /// Creates a stream whose derived class names the port itself.
        /// </summary>
        protected CommStream()
            : this(string.Empty)
        {
        }

        /// <summary>
        /// Creates a stream for the given hardware. The first rate given is the starting rate;
        /// with none given, the stream supports every rate (a search then tries them all).
        /// </summary>
        /// <param name="hardwareName">Name of the port hardware, e.g. "USB" or a device kind.</param>
        /// <param name="rates">Baud rates the port can run at.</param>
        protected CommStream(string hardwareName, params eBaudRates[] rates)
        {
            HardwareName = hardwareName;
            SupportedBaudRates = rates != null && rates.Length > 0
                ? new List<eBaudRates>(rates)
                : Enum.GetValues(typeof(eBaudRates)).Cast<eBaudRates>().ToList();
            _baudRate = SupportedBaudRates[0];
        }

        #region Properties

        /// <summary>
        /// Name of the port hardware the stream was made for.
        /// </summary>
        internal string HardwareName { get; private set; }

        /// <summary>
        /// Name of the port.
        /// </summary>
        internal virtual string Name => HardwareName;

        /// <summary>
        /// Kind of port.
        /// </summary>
        internal virtual string CommType => HardwareName;

        internal abstract bool IsOpen { get; }

        /// <summary>
        /// Number of received bytes waiting to be read.
        /// </summary>
        protected abstract int BytesToRead { get; }

        /// <summary>
        /// True while an operation (a device operation, a provider's search) uses the port; the
        /// interfaces with LEDs show it.
        /// </summary>
        internal virtual bool IsBusy
        {
            get { return _isBusy; }
            set { _isBusy = value; }
        }

        internal List<eBaudRates> SupportedBaudRates { get; private set; }

        /// <summary>
        /// Rate the port runs at. Setting it applies it to the port.
        /// </summary>
        internal eBaudRates BaudRate
        {
            get { return _baudRate; }
            set
            {
                _baudRate = value;
                SetBaudRate();
            }
        }

        /// <summary>
        /// Serial number of the attached device. Commands that ask for it (ValidateWithSerial) are
        /// sent, and their replies checked, with a CRC over their data followed by these bytes.
        /// </summary>
        internal byte[] SerialBytes { get; set; } = new byte[0];

        /// <summary>
        /// Shows that the port works by flashing its LED until set false again.
        /// </summary>
        internal bool ContinuousFlash
        {
            get { return _continuousFlash; }
            set
            {
                if (_continuousFlash == value)
                {
                    return;
                }
                _continuousFlash = value;
                if (value)
                {
                    StartContinuousFlash();
                }
                else
                {
                    EndContinuousFlash();
                }
            }
        }

        #endregion Properties

        #region Port

        internal abstract void Open();

        internal abstract void Close();

        protected abstract void FlushInputBuffer();

        protected abstract void FlushOutputBuffer();

        protected abstract void SetBaudRate();

        protected abstract void PortWrite(byte[] data, int offset, int count);

        protected abstract int PortRead(byte[] data, int offset, int count);

        /// <summary>
        /// Writes <paramref name="count"/> bytes and notes when they went out.
        /// </summary>
        protected void Write(byte[] data, int offset, int count)
        {
            PortWrite(data, offset, count);
            LastSentByte = DateTime.UtcNow;
        }

        /// <summary>
        /// Reads every byte that has arrived and reports them to <see cref="DataReceivedMonitor"/>
        /// (the packet monitor reads a reply that comes after its command with no reply length).
        /// </summary>
        internal byte[] ReadData()
        {
            byte[] data = new byte[BytesToRead];
            int read = data.Length > 0 ? PortRead(data, 0, data.Length) : 0;
            if (read < data.Length)
            {
                Array.Resize(ref data, read);
            }
            if (data.Length > 0)
            {
                DataReceivedMonitor?.Invoke(data);
            }
            return data;
        }

        /// <summary>
        /// Port handler for arriving bytes: raises <see cref="Changed"/>.
        /// </summary>
        protected void OnRxChanged(object sender, EventArgs e)
        {
            Changed?.Invoke(this, e);
        }

        /// <summary>
        /// Shows the port is working (e.g. blinks a LED) until <see cref="EndContinuousFlash"/>.
        /// </summary>
        protected virtual void StartContinuousFlash()
        {
        }

        protected virtual void EndContinuousFlash()
        {
        }

        public virtual void Dispose()
        {
            Close();
        }

        public override string ToString()
        {
            return Name;
        }

        #endregion Port

        #region Commands

        /// <summary>
        /// Sends the wake command and tells whether a device answered.
        /// </summary>
        internal virtual bool Wake()
        {
            byte[] response;
            return SendCommandCollectResponse(Command.Wake(), out response) && response.Length > 0;
        }

        internal virtual bool SendCommandCollectResponse(Command.CommandStruct command)
        {
            byte[] response;
            return SendCommandCollectResponse(command, out response);
        }

        /// <summary>
        /// Sends the command and collects ExpectedResponseLength bytes, trying up to Retries times.
        /// A validated command goes out with its CRC, and its reply must end with a good CRC,
        /// which is taken off before the reply is returned.
        /// </summary>
        /// <returns>True when a whole (and, if validated, correct) reply came back.</returns>
        internal virtual bool SendCommandCollectResponse(Command.CommandStruct command, out byte[] response)
        {
            response = new byte[0];
            ValidateCommand(ref command);
            // A reply that its reader checks (OverrideRXValidation) carries its CRC even when the command is not validated.
            if (command.OverrideRXValidation && !command.PerformValidation && command.ExpectedResponseLength > 0) command.ExpectedResponseLength += CRC.Length;
            byte[] frame = command.CommandBytes.ToArray();
            int attempts = Math.Max(1, command.Retries);

            COMAccesslock.WaitOne();
            try
            {
                for (int attempt = 0; attempt < attempts; attempt++)
                {
                    if (!IsOpen)
                    {
                        Open();
                    }
                    FlushInputBuffer();
                    FlushOutputBuffer();
                    WriteFrame(frame, command.ByteSendPauseDuration);
                    DataSentMonitor?.Invoke(frame);

                    byte[] received;
                    if (!ReadResponse(command.ExpectedResponseLength, command.ByteReceiveTimeout, out received))
                    {
                        continue;
                    }
                    DataReceivedMonitor?.Invoke(received);
                    // A reply with OverrideRXValidation is handed on whole: its reader checks it.
                    if (command.PerformValidation && command.ExpectedResponseLength > 0 && !command.OverrideRXValidation)
                    {
                        if (!ResponseIsValid(received, command.ValidateWithSerial))
                        {
                            continue;
                        }
                        Array.Resize(ref received, received.Length - CRC.Length);
                    }
                    response = received;
                    return true;
                }
                return false;
            }
            finally
            {
                COMAccesslock.ReleaseMutex();
            }
        }

        /// <summary>
        /// Adds the CRC to a command that asks for validation, and makes room for the CRC its
        /// reply carries.
        /// </summary>
        protected void ValidateCommand(ref Command.CommandStruct command)
        {
            if (!command.PerformValidation)
            {
                return;
            }
            List<byte> crcInput = command.CommandBytes.ToList();
            if (command.ValidateWithSerial)
            {
                crcInput.AddRange(SerialBytes);
            }
            command.CommandBytes = command.CommandBytes.Concat(CRC.Generate(crcInput.ToArray())).ToArray();
            if (command.ExpectedResponseLength > 0)
            {
                command.ExpectedResponseLength += CRC.Length;
            }
        }

        /// <summary>
        /// True when the reply ends with the CRC of its data, followed by the serial number bytes
        /// when the command is validated with them (as <see cref="ValidateCommand"/> sends it).
        /// </summary>
        private bool ResponseIsValid(byte[] received, bool validateWithSerial)
        {
            if (received.Length < CRC.Length)
            {
                return false;
            }
            int dataLength = received.Length - CRC.Length;
            List<byte> crcInput = received.Take(dataLength).ToList();
            if (validateWithSerial)
            {
                crcInput.AddRange(SerialBytes);
            }
            return CRC.Generate(crcInput.ToArray()).SequenceEqual(received.Skip(dataLength));
        }

        private void WriteFrame(byte[] frame, int byteSendPauseDuration)
        {
            if (byteSendPauseDuration <= 0)
            {
                Write(frame, 0, frame.Length);
                return;
            }
            for (int i = 0; i < frame.Length; i++)
            {
                Write(frame, i, 1);
                Thread.Sleep(byteSendPauseDuration);
            }
        }

        /// <summary>
        /// Reads <paramref name="length"/> bytes, giving up when no byte arrives within
        /// <paramref name="byteReceiveTimeout"/> milliseconds.
        /// </summary>
        private bool ReadResponse(int length, int byteReceiveTimeout, out byte[] received)
        {
            received = new byte[Math.Max(0, length)];
            int count = 0;
            Stopwatch sinceLastByte = Stopwatch.StartNew();
            while (count < received.Length)
            {
                if (BytesToRead > 0)
                {
                    // Each part is read into a buffer of its own: a HID port reads its offset in its
                    // own input buffer and writes from the start of the one it is handed.
                    byte[] part = new byte[Math.Min(BytesToRead, received.Length - count)];
                    int read = PortRead(part, 0, part.Length);
                    if (read > 0)
                    {
                        Array.Copy(part, 0, received, count, read);
                        count += read;
                        sinceLastByte.Restart();
                        continue;
                    }
                }
                if (sinceLastByte.ElapsedMilliseconds > byteReceiveTimeout)
                {
                    return false;
                }
                Thread.Sleep(1);
            }
            return true;
        }

        #endregion Commands
    }
}
