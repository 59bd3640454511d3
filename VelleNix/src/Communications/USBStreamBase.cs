using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace VelleNix.Communications
{
    /// <summary>
    /// Base class for using any USB HID or CDC API to set device configuration and other parameters.
    /// </summary>
    internal abstract class USBStreamBase : CommStream
    {
        #region Private members

        private string _name;
        private IntPtr _dicon_usbhandle;
        private bool _isOpen;
        private Timer _dataCheckTimer;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor for the base USB Device.
        /// </summary>
        /// <param name="Name">Device COM Serial Number</param>
        /// <param name="hardwareName">Device Hardware Device Type</param>
        /// <param name="eBaudRates">List of supported baud rates</param>
        internal USBStreamBase(string Name, string hardwareName, IEnumerable<eBaudRates> eBaudRates)
                : base(hardwareName, eBaudRates.ToArray())
        {
            _name = Name;

            // The data check polls every 100 ms by default.
            DataCheckIntervalMS = 100;
            // The timer is created stopped and is armed once below, as a one-shot. Each callback
            // re-arms it when finished, so polls never overlap.
            _dataCheckTimer = new Timer(new TimerCallback(Timer_EventHandler), null, Timeout.Infinite, Timeout.Infinite);

            // Polling starts at construction, before Open. Ticks while the port is closed do
            // nothing.
            _dataCheckTimer.Change(DataCheckIntervalMS, Timeout.Infinite);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Indicates whether port is open
        /// </summary>
        internal override bool IsOpen
        {
            get
            {
                return _isOpen;
            }
        }

        /// <summary>
        /// Returns the number of bytes to read
        /// </summary>
        protected override int BytesToRead
        {
            get
            {
                if (IsOpen)
                {
                    // Outside the IsOpen check the handle may be invalid, so a closed port reports
                    // 0 bytes instead of querying the driver.
                    return (int)CP2102_USB.CheckRXQueue(USBHandle);
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Get or set the current USB handle
        /// </summary>
        protected IntPtr USBHandle
        {
            get { return _dicon_usbhandle; }
            set { _dicon_usbhandle = value; }
        }

        /// <summary>
        /// Name of the USB device
        /// </summary>
        internal override string Name => _name;

        /// <summary>
        /// Gets the device type associated with this connection
        /// </summary>
        internal USBDevice DeviceType => CP2102_USB.GetDeviceTypeFromSerial(Name);

        /// <summary>
        /// string representation that indicates the current Device type
        /// </summary>
        internal override string CommType => "USB";

        /// <summary>
        /// Timer interval in milliseconds to check incoming data once connection is opened
        /// </summary>
        protected int DataCheckIntervalMS { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Get any available USB Devices
        /// </summary>
        internal static string[] GetDevices()
        {
            // With no device type given, only single-channel interfaces are listed.
            return CP2102_USB.GetInterfaceDevices(CP2102_USB.eDeviceType.SingleChannel);
        }

        /// <summary>
        /// Get any device attached via USB
        /// </summary>
        /// <param name="devType">Indicates how to connect to devices</param>
        internal static string[] GetDevices(CP2102_USB.eDeviceType devType)
        {
            return CP2102_USB.GetInterfaceDevices(devType);
        }

        /// <summary>
        /// Close the USB port
        /// </summary>
        internal override void Close()
        {
            if (_isOpen)
            {
                // The handle is not cleared on close. IsOpen alone marks whether it is usable.
                CP2102_USB.Close(USBHandle);
                _isOpen = false;
            }
        }

        /// <summary>
        /// Open communication with the USB device
        /// </summary>
        internal override void Open()
        {
            if (!_isOpen)
            {
                // If opening throws, _isOpen stays false and a later Open retries.
                USBHandle = CP2102_USB.Open(Name, BaudRate);
            }
            _isOpen = true;
        }

        /// <summary>
        /// Read bytes from a USB Device
        /// </summary>
        /// <param name="readBytes">Place storage</param>
        /// <param name="offset">Port Offset</param>
        /// <param name="count">Number of Bytes to Read</param>
        protected override int PortRead(byte[] readBytes, int offset, int count)
        {
            return CP2102_USB.Read(USBHandle, ref readBytes, offset, count);
        }

        /// <summary>
        /// Write bytes to the downsteram USB Device
        /// </summary>
        /// <param name="writeBytes">Data to write to the device</param>
        /// <param name="offset">Port Offset</param>
        /// <param name="count">Number of Bytes to Write</param>
        protected override void PortWrite(byte[] writeBytes, int offset, int count)
        {
            // Unsent and unread bytes are discarded before every write. A read after the write
            // then sees only data that arrived afterwards.
            FlushOutputBuffer();
            FlushInputBuffer();
            CP2102_USB.Write(USBHandle, writeBytes, offset, count);
        }

        /// <summary>
        /// Flush data from the Input Buffer
        /// </summary>
        protected override void FlushInputBuffer()
        {
            CP2102_USB.FlushBuffers(USBHandle, true, false);
        }

        /// <summary>
        /// Flush data from the Output Buffer
        /// </summary>
        protected override void FlushOutputBuffer()
        {
            CP2102_USB.FlushBuffers(USBHandle, false, true);
        }

        /// <summary>
        /// Set the baud rate of the COM port
        /// </summary>
        protected override void SetBaudRate()
        {
        }

        /// <summary>
        /// Dispose of resources associated
        /// with the data check timer
        /// </summary>
        public override void Dispose()
        {
            // The timer is stopped and disposed, then set to null, which tells a running callback
            // not to re-arm.
            base.Dispose();
            if (_dataCheckTimer != null)
            {
                // A callback already in progress can still finish. Its re-arm is guarded against
                // ObjectDisposedException.
                _dataCheckTimer.Change(Timeout.Infinite, Timeout.Infinite);
                _dataCheckTimer.Dispose();
                _dataCheckTimer = null;
            }
        }

        /// <summary>
        /// String Repesentation of the USB COM Port
        /// </summary>
        public override string ToString()
        {
            var devName = "USB";
            // Name must be at least 29 characters long, or Substring throws. Characters 23 to 28
            // are used.
            var serialNum = Name.Substring(23, 6);
            var port = " (" + HardwareName;
            return devName + serialNum + port;
        }
        /// <summary>
        /// Starts the continuous flash stream if supported.
        /// </summary>
        protected override void StartContinuousFlash()
        {
            // On IFC400 the port is opened with flow control for the flash stream. Other devices
            // use the base behaviour.
            if (DeviceType == USBDevice.IFC400)
            {
                Open();
                CP2102_USB.SetFlowControl(USBHandle, CP2102_USB.InputStatusFlags.SI_STATUS_INPUT, CP2102_USB.OutputStatusFlags.SI_HELD_ACTIVE, CP2102_USB.OutputStatusFlags.SI_HELD_ACTIVE,
                                          CP2102_USB.InputStatusFlags.SI_STATUS_INPUT, CP2102_USB.InputStatusFlags.SI_STATUS_INPUT);
            }
            else
            {
                base.StartContinuousFlash();
            }
        }

        /// <summary>
        /// Stops the continuous flash stream if supported.
        /// </summary>
        protected override void EndContinuousFlash()
        {
            if (DeviceType == USBDevice.IFC400)
            {
                // On IFC400, ending the flash stream closes the port opened in
                // StartContinuousFlash.
                Close();
            }
            else
            {
                base.EndContinuousFlash();
            }
        }

        /// <summary>
        /// Check incoming data buffer for data
        /// </summary>
        protected virtual void DataCheck()
        {
            // RxChanged is raised only while bytes are waiting. An empty queue raises nothing.
            if (BytesToRead > 0)
            {
                OnRxChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// OnTimer Event Handler
        /// </summary>
        /// <param name="state">Unused timer state</param>
        private void Timer_EventHandler(Object state)
        {
            // Exceptions from a poll are swallowed so one failed read cannot stop the timer from
            // re-arming.
            try
            {
                if (_dataCheckTimer == null)
                    return;

                if (IsOpen)
                {
                    // A zero timeout means a busy port skips this tick instead of blocking the
                    // timer thread. The mutex is released only if it was acquired.
                    if (COMAccesslock.WaitOne(0, false))
                    {
                        try
                        {
                            DataCheck();
                        }
                        finally
                        {
                            COMAccesslock.ReleaseMutex();
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            var timer = _dataCheckTimer;
            if (timer != null)
            {
                try
                {
                    // Re-arming after the work makes the interval count from the end of the
                    // previous poll.
                    timer.Change(DataCheckIntervalMS, Timeout.Infinite);
                }
                catch (ObjectDisposedException)
                {
                }
            }
        }

        #endregion
    }
}
