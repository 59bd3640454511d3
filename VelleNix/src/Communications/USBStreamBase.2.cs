using Communication;
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using VelleNix.CP2102_USB;
using VelleNix.Communications;
using h = VelleNix.Helpers.HardwareModel;
using CP2102_USB = VelleNix.CP2102_USB.CP2102_USB;

namespace VelleNix.Communications
{
    /// <summary>
    /// Defines a stream on a USB COM port.
    /// </summary>
    internal abstract class USBStreamBase : CommStream
    {

        #region Protected Constructors

        /// <summary>
        /// Initializes a new instance of the USBStreamBase class using the specified port name.
        /// </summary>
        /// <param name="name">The name of the USB COM port to use.</param> 
        /// <param name="serialNumber">The serial number of the USB device.</param>
        /// <param name="validBaudRates">The valid baud rates for the USB COM port.</param>
        internal USBStreamBase(string name, string serialNumber, IEnumerable<eBaudRates> validBaudRates) : base(serialNumber, validBaudRates.ToArray())
        {
            // The poll timer is created stopped and then armed once, so each tick re-arms itself
            // only after its work is done and ticks never overlap.
            _name = name;
            DataCheckIntervalMS = 100;
            _freeScanTimer = new Timer(Timer_EventHandler, null, Timeout.Infinite, Timeout.Infinite);
            _freeScanTimer.Change(DataCheckIntervalMS, Timeout.Infinite);
        }

        #endregion //Protected Constructors

        #region Internal Properties //-V3264

        /// <summary>
        /// Gets a value indicating if the port is open.
        /// </summary>
        internal override bool IsOpen
        {
            get { return _isOpen; }
        }

        protected override int BytesToRead
        {
            get
            {
                // A closed port reports zero bytes, so a timer tick never queries the RX queue on
                // a stale handle.
                return _isOpen ? (int)CP2102_USB.CP2102_USB.CheckRXQueue(USBHandle) : 0;
            }
        }

        /// <summary>
        /// Gets or sets the handle to the port.
        /// </summary>
        protected IntPtr USBHandle
        {
            get { return _handle; }
            set { _handle = value; }
        }

        /// <summary>
        /// Gets the name of the USB COM port.
        /// </summary>
        internal override string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Gets the device type of the USB device.
        /// </summary>
        /// <value>The device type of the USB device.</value>
        internal USBDevice DeviceType
        {
            // Derived from the port name on every read, so it always follows the current Name and
            // is never cached.
            get { return CP2102_USB.CP2102_USB.GetDeviceTypeFromSerial(Name); }
        }

        /// <summary>
        /// Gets a string describing the communication type of the stream.
        /// </summary>
        /// <value>The communications type of the stream.</value>
        internal override string CommType
        {
            get { return h.USB; }
        }

        protected int DataCheckIntervalMS
        {
            get { return _dataCheckIntervalMS; }
            set { _dataCheckIntervalMS = value; }
        }

        #endregion //Internal Properties

        #region Internal Methods

        /// <summary>
        /// Gets the valid single channel devices.
        /// </summary>
        /// <returns>a string list of serial numbers.</returns>
        internal static string[] GetDevices()
        {
            return CP2102_USB.CP2102_USB.GetInterfaceDevices(CP2102_USB.CP2102_USB.eDeviceType.SingleChannel);
        }

        /// <summary>
        /// Gets the valid devices of the given type.
        /// </summary>
        /// <param name="type">the type of devices to get.</param>
        /// <returns>a string list of serial numbers.</returns>
        internal static string[] GetDevices(CP2102_USB.CP2102_USB.eDeviceType type)
        {
            return CP2102_USB.CP2102_USB.GetInterfaceDevices(type);
        }

        /// <summary>
        /// Closes the port connection, and sets IsOpen to false.
        /// </summary>
        internal override void Close()
        {
            // Close is a no-op when not open, so calling it twice never closes the handle twice.
            if (_isOpen)
            {
                CP2102_USB.CP2102_USB.Close(USBHandle);
                _isOpen = false;
            }
        }

        /// <summary>
        /// Opens a new serial port connection.
        /// </summary>
        internal override void Open()
        {
            if (!_isOpen)
            {
                // Only a closed stream gets a new handle; calling Open again keeps the existing
                // handle.
                USBHandle = CP2102_USB.CP2102_USB.Open(Name, BaudRate);
            }
            _isOpen = true;
        }

        #endregion //Internal Methods 

        #region Protected Methods

        protected override int PortRead(byte[] buffer, int offset, int bytesToRead)
        {
            return CP2102_USB.CP2102_USB.Read(USBHandle, ref buffer, offset, bytesToRead);
        }

        protected override void PortWrite(byte[] buffer, int offset, int bytesToWrite)
        {
            // Both buffers are flushed before each write, so stale input from an earlier exchange
            // is discarded and the next read only sees the reply to this write.
            FlushOutputBuffer();
            FlushInputBuffer();
            CP2102_USB.CP2102_USB.Write(USBHandle, buffer, offset, bytesToWrite);
        }

        protected override void FlushInputBuffer()
        {
            CP2102_USB.CP2102_USB.FlushBuffers(USBHandle, true, false);
        }

        protected override void FlushOutputBuffer()
        {
            CP2102_USB.CP2102_USB.FlushBuffers(USBHandle, false, true);
        }

        /// <summary>
        /// Left empty, so the baud rate only takes effect when Open passes it to the driver.
        /// </summary>
        protected override void SetBaudRate()
        {
        }

        public override void Dispose()
        {
            base.Dispose();
            // The timer field is nulled after disposal, and the tick handler checks that field, so
            // a tick already running stops re-arming itself.
            if (_freeScanTimer != null)
            {
                _freeScanTimer.Change(Timeout.Infinite, Timeout.Infinite);
                _freeScanTimer.Dispose();
                _freeScanTimer = null;
            }
        }

        public override string ToString()
        {
            // Needs a Name of at least 29 characters, because it takes the 6 characters starting
            // at index 23; a shorter name throws ArgumentOutOfRangeException.
            return h.USB + Name.Substring(23, 6) + " Hardware Model: " + HardwareName;
        }

        protected override void StartContinuousFlash()
        {
            // The IFC400 cable gets its flash mode by opening the port and setting fixed
            // flow-control line states; every other device uses the base behaviour.
            if (DeviceType == USBDevice.IFC400)
            {
                Open();
                CP2102_USB.CP2102_USB.SetFlowControl(_handle, CP2102_USB.CP2102_USB.InputStatusFlags.SI_STATUS_INPUT, CP2102_USB.CP2102_USB.OutputStatusFlags.SI_HELD_ACTIVE, CP2102_USB.CP2102_USB.OutputStatusFlags.SI_HELD_ACTIVE, CP2102_USB.CP2102_USB.InputStatusFlags.SI_STATUS_INPUT, CP2102_USB.CP2102_USB.InputStatusFlags.SI_STATUS_INPUT);
            }
            else
            {
                base.StartContinuousFlash();
            }
        }

        protected override void EndContinuousFlash()
        {
            if (DeviceType == USBDevice.IFC400)
            {
                // For the IFC400, ending the flash closes the port, which also drops the
                // flow-control setup made at the start.
                Close();
            }
            else
            {
                base.EndContinuousFlash();
            }
        }

        protected virtual void DataCheck()
        {
            if (BytesToRead > 0)
            {
                OnRxChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread. It only raises RxChanged while holding the COM lock, and
        /// it skips the tick when the lock is busy so it never blocks a transfer in progress.
        /// </summary>
        private void Timer_EventHandler(Object myObject)
        {
            try
            {
                if (_freeScanTimer == null)
                {
                    return;
                }

                if (IsOpen)
                {
                    // A zero timeout means the tick gives up at once if another operation holds
                    // the port.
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
            catch (Exception ex)
            {
                // Exceptions are only logged, so one failing poll never stops later ticks.
                Debug.WriteLine("DeviceComm Exception in Timer_EventHandler: ", ex.ToString());
            }

            // Re-armed after the work rather than set as periodic, so a slow DataCheck pushes the
            // next tick back instead of stacking calls.
            Timer timer = _freeScanTimer;
            if (timer != null)
            {
                try
                {
                    timer.Change(DataCheckIntervalMS, Timeout.Infinite);
                }
                catch (ObjectDisposedException)
                {
                }
            }
        }
        #endregion //Protected Methods

        #region Private Fields

        private string _name;
        IntPtr _handle;
        bool _isOpen;
        Timer _freeScanTimer;
        int _dataCheckIntervalMS;

        #endregion //Private Fields
    }
}
