namespace VelleNix.Communications
{
    using System;
    using System.IO.Ports;
    using System.Linq;
    using System.Threading;

    /// <summary>
    /// Arguments passed with the PushbuttonStatusMsg event
    /// </summary>

    internal sealed class PushbuttonEventArgs : EventArgs
    {
        int pushbuttonID;

        public PushbuttonEventArgs(int b)
        {
            pushbuttonID = b;
        }

        /// <summary>
        /// Pushbutton ID
        /// </summary>

        public int PushbuttonID { get { return pushbuttonID; } }
    }

    internal class SerialStream : CommStream
    {
        /// <summary>
        /// COM port
        /// </summary>

        SerialPort serialPort;

        /// <summary>
        /// COM port name
        /// </summary>

        string strComport;

        protected SerialStream(string name, string commType, params eBaudRates[] baudRates)
            : base(commType, baudRates)
        {
            strComport = name;
            // The first listed rate is the initial one. An empty array makes First throw
            // InvalidOperationException.
            BaudRate = baudRates.First();
        }

        /// <summary>
        /// Ensures the serial port has been created
        /// </summary>
        SerialPort GetPort()
        {
            if (serialPort == null)
            {
                serialPort = CreatePort(strComport);
            }
            return serialPort;
        }

        SerialPort CreatePort(string Comport)
        {
            // 8 data bits, no parity, one stop bit. A threshold of 1 raises DataReceived for each
            // received byte.
            SerialPort port = new SerialPort(Comport, (int)this.BaudRate, Parity.None, 8, StopBits.One)
            {
                ReadBufferSize = 32768,
                ReceivedBytesThreshold = 1,
                RtsEnable = true,
                DtrEnable = true
            };
            port.DataReceived += new SerialDataReceivedEventHandler(this.OnRxChanged);
            return port;
        }

        /// <summary>
        /// Serial port name
        /// </summary>

        internal override string Name { get { return strComport; } }

        /// <summary>
        /// Gets state of the serial port
        /// </summary>

        internal override bool IsOpen { get { return GetPort().IsOpen; } }

        /// <summary>
        /// Number of bytes available to read in the receive buffer
        /// </summary>

        protected override int BytesToRead
        {
            get
            {
                // Querying BytesToRead on a closed SerialPort throws, so report 0 instead.
                if (IsOpen)
                    return GetPort().BytesToRead;
                return 0;
            }
        }

        internal override string CommType { get { return "COM"; } }

        /// <summary>
        /// Opens serial port
        /// </summary>

        internal override void Open()
        {
            // SerialPort.Open throws if the port is already open.
            if (!GetPort().IsOpen)
            {
                GetPort().Open();
            }
        }

        /// <summary>
        /// Closes serial port
        /// </summary>

        internal override void Close()
        {
            GetPort().Close();
            // Removing a new delegate with the same target and method detaches the handler added
            // in CreatePort.
            GetPort().DataReceived -= new SerialDataReceivedEventHandler(this.OnRxChanged);
            GetPort().Dispose();
            // The next GetPort call creates a fresh port with the current BaudRate and handler
            // attached.
            serialPort = null;
        }

        /// <summary>
        /// Clears the input buffer
        /// </summary>

        protected override void FlushInputBuffer()
        {
            GetPort().DiscardInBuffer();
        }

        /// <summary>
        /// Clears the output buffer     
        /// </summary>

        protected override void FlushOutputBuffer()
        {
            GetPort().DiscardOutBuffer();
        }

        public override string GetComport()
        {
            return strComport;
        }

        /// <summary>
        /// Sets the port's baud rate
        /// </summary>

        protected override void SetBaudRate()
        {
            GetPort().BaudRate = (int)this.BaudRate;
        }

        /// <summary>
        /// Writes to the serial port
        /// </summary>
        /// <param name="bytesToWrite">The byte array to write</param>
        /// <param name="offset">The offset in the array at which to begin writing</param>
        /// <param name="totalBytes">The number of bytes to write</param>

        protected override void PortWrite(byte[] bytesToWrite, int offset, int totalBytes)
        {
            GetPort().Write(bytesToWrite, offset, totalBytes);
        }

        /// <summary>
        /// Reads characters from the port
        /// </summary>
        /// <param name="byteBuffer">Array the read bytes are written to</param>
        /// <param name="offset">The offset in the array at which to begin storing</param>
        /// <param name="numberOfBytes">The maximum number of bytes to read</param>
        /// <returns>Bytes read</returns>

        protected override int PortRead(byte[] byteBuffer, int offset, int numberOfBytes)
        {
            return GetPort().Read(byteBuffer, offset, numberOfBytes);
        }

        protected override void EndContinuousFlash()
        {
            this.FlashTimer.Dispose();
            this.FlashTimer = null;

            this.Close();
        }

        protected override void StartContinuousFlash()
        {
            // One-shot timer with a first tick after 10 ms. Each callback schedules the next tick
            // itself.
            this.FlashTimer = new Timer(new TimerCallback(FlashTimerCallback), null, 10, Timeout.Infinite);
            // Set the rate before Open. If Close has dropped the port, Open builds a new one
            // through CreatePort, which reads BaudRate.
            this.BaudRate = eBaudRates.br600;
            this.Open();
        }

        protected void FlashTimerCallback(Object state)
        {
            byte[] buffer;
            int i;

            // EndContinuousFlash nulls FlashTimer, so a callback that is already queued ends here.
            if (this.FlashTimer == null) { return; }
            // Stop the one-shot timer before writing so callbacks cannot overlap. It is re-armed
            // only after a block has been written.
            FlashTimer.Change(Timeout.Infinite, Timeout.Infinite);

            if (ContinuousFlash)
            {
                try
                {
                    buffer = new byte[50];
                    for (i = 0; i < buffer.Length; i++)
                        buffer[i] = (byte)0xFF;

                    this.PortWrite(buffer, 0, buffer.Length);

                    FlashTimer.Change(FLASH_TIMER_INTERVAL, Timeout.Infinite);
                }
                catch (Exception ex)
                {
                    // If the port is closed or the write fails, only flashing stops and this
                    // callback returns without rethrowing. Any other exception propagates from the
                    // timer thread.
                    if (ex is InvalidOperationException || ex is InterfaceException)
                    {
                        this.ContinuousFlash = false;
                        return;
                    }
                    throw;
                }
            }
        }
    }
}
