using System;
using System.IO.Ports;
using System.Threading;
using System.Linq;

namespace VelleNix.Communications
{
    /// <summary>
    /// Holds and manages a connection with a serial port.
    /// </summary>
    internal class SerialStream : CommStream
    {
        //Variables
        /// <summary>
        /// The serial port the connection pertains to.
        /// </summary>
        private SerialPort _port;

        /// <summary>
        /// The name of the port associated with the connection.
        /// </summary>
        private string _portName;

        /// <summary>
        /// Initializes a new instance of the SerialStream class.
        /// </summary>
        /// <param name="portName">The name of the COM port to use for the connection.</param>
        /// <param name="deviceType">The type of communication device.</param>
        /// <param name="rates">An array of valid baud rates for the connection.</param>
        protected SerialStream(string portName, string deviceType, params eBaudRates[] rates)
            : base(deviceType, rates)
        {
            _portName = portName;
            // The first listed rate becomes the starting speed. An empty rates array makes First
            // throw, so at least one rate is required.
            BaudRate = rates.First();
        }

        /// <summary>
        /// Creates a serial port based on the port name.  If a port has already
        /// been created, it will return the already created port.
        /// </summary>
        /// <returns>A serial port.</returns>
        private SerialPort CommPort()
        {
            // Close sets _port to null, so the next access builds a fresh port with the current
            // BaudRate and a newly attached DataReceived handler.
            if (_port == null)
            {
                _port = CreatePort(_portName);
            }

            return _port;
        }

        /// <summary>
        /// Create serial port associated with provided portName.
        /// </summary>
        /// <param name="portName">Com Port Name.</param>
        /// <returns>New SerialPort</returns>
        private SerialPort CreatePort(string portName)
        {
            // 8 data bits, no parity, one stop bit. A threshold of 1 raises DataReceived as soon
            // as any byte arrives.
            SerialPort port = new SerialPort(portName, (int)BaudRate, Parity.None, 8, StopBits.One)
            {
                ReadBufferSize = 32768, // 32k
                ReceivedBytesThreshold = 1,
                RtsEnable = true,
                DtrEnable = true
            };
            port.DataReceived += new SerialDataReceivedEventHandler(OnRxChanged);

            return port;
        }

        //Properties
        /// <summary>
        /// Gets the full name of the port associated with the connection.
        /// </summary>
        internal override string Name
        {
            get { return _portName; }
        }

        /// <summary>
        /// Gets a value indicating whether the port associated with the stream is open.
        /// </summary>
        internal override bool IsOpen
        {
            get { return CommPort().IsOpen; }
        }

        protected override int BytesToRead
        {
            // BytesToRead on a closed SerialPort throws, so a closed port reports 0 instead.
            get { return IsOpen ? CommPort().BytesToRead : 0; }
        }

        /// <summary>
        /// Gets the communications type.
        /// </summary>
        internal override string CommType
        {
            get { return "Serial Port"; }
        }

        //Methods
        /// <summary>
        /// Opens the port associated with the connection if it is not already open.
        /// </summary>
        internal override void Open()
        {
            if (!CommPort().IsOpen)
            {
                CommPort().Open();
            }
        }

        /// <summary>
        /// Closes the port associated with the connection.
        /// </summary>
        internal override void Close()
        {
            CommPort().Close();
            CommPort().DataReceived -= new SerialDataReceivedEventHandler(OnRxChanged);
            CommPort().Dispose();
            _port = null;
        }

        protected override void FlushInputBuffer()
        {
            CommPort().DiscardInBuffer();
        }

        protected override void FlushOutputBuffer()
        {
            CommPort().DiscardOutBuffer();
        }

        protected override void SetBaudRate()
        {
            CommPort().BaudRate = (int)BaudRate;
        }

        protected override void PortWrite(byte[] data, int offset, int count)
        {
            CommPort().Write(data, offset, count);
        }

        protected override int PortRead(byte[] rxBuffer, int offset, int count)
        {
            return CommPort().Read(rxBuffer, offset, count);
        }

        protected override void EndContinuousFlash()
        {
            FlashTimer.Dispose();
            FlashTimer = null;
            Close();
        }

        protected override void StartContinuousFlash()
        {
            // One-shot timer, first tick after 10 ms. The callback re-arms it after each burst.
            FlashTimer = new Timer(FlashTimerCallback, null, 10, Timeout.Infinite);
            BaudRate = eBaudRates.br600;
            Open();
        }

        protected void FlashTimerCallback(object state)
        {
            if (FlashTimer == null)
            {
                return;
            }

            // Stops the timer while writing so ticks cannot overlap a slow 600-baud write.
            FlashTimer.Change(Timeout.Infinite, Timeout.Infinite);

            if (ContinuousFlash)
            {
                try
                {
                    // 50 bytes of 0xFF, each 10 bits on the line at 8N1: 500 bits at 600 baud take
                    // about 0.83 s.
                    byte[] data = new byte[50];
                    for (int i = 0; i < data.Length; ++i)
                        data[i] = 0xFF;

                    PortWrite(data, 0, data.Length);

                    // Re-armed only after a successful write, so a failed write leaves the timer
                    // stopped.
                    FlashTimer.Change(FLASH_TIMER_INTERVAL, Timeout.Infinite);
                }
                catch (Exception exc)
                {
                    // Either exception ends flashing by clearing ContinuousFlash. Any other
                    // exception propagates out of the timer callback.
                    if (exc is InvalidOperationException || exc is InterfaceException)
                    {
                        ContinuousFlash = false;
                        return;
                    }
                    else
                    {
                        throw;
                    }
                }
            }
        }
    }
}
