using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace VelleNix.Communications.USB
{
    /// <summary>
    /// Base class for all Vellenix Custom CP2102 based communication drivers
    /// 
    /// It will support tx/rx functions as well as a custom IO extension protocol
    /// that allows IO pins to potentially be controlled and read independantly of the UART stream
    /// </summary>
    internal abstract class USBStreamBase : CommStream
    {
        string m_USBSerialNumber;
        uint m_USBHandle = 0;
        bool m_openFlag = false;
        Timer m_uiTimer = null;
        int m_dataCheckIntervalMS = 0;

        internal USBStreamBase(string serialNumber, string hardwarename, IEnumerable<eBaudRates> baudRates)
            : base(hardwarename, baudRates.ToArray())
        {
            m_USBSerialNumber = serialNumber;

            // Set before the timer is started, so the first poll uses 100 ms; a change made later
            // applies from the next reschedule.
            DataCheckIntervalMS = 100;    //Default

            // Created stopped and then armed as one-shot; the handler re-arms it in its finally,
            // so polls never overlap.
            m_uiTimer = new Timer(Timer_EventHandler, null, Timeout.Infinite, Timeout.Infinite);
            m_uiTimer.Change(DataCheckIntervalMS, Timeout.Infinite);
        }

        /// <summary>
        /// Indicates if the connection is open.
        /// </summary>
        internal override bool IsOpen
        {
            get { return m_openFlag; }
        }

        /// <summary>
        /// Gets the number of bytes available to read.
        /// </summary>
        protected override int BytesToRead
        {
            get
            {
                // Returns 0 while closed instead of querying the driver with a handle that is no
                // longer open.
                if (m_openFlag)
                    return (int)CP2102_USB.CheckRXQueue(USBHandle);
                else
                    return 0;
            }
        }

        /// <summary>
        /// Handle to the communication port.
        /// </summary>
        protected uint USBHandle
        {
            get { return m_USBHandle; }
            set { m_USBHandle = value; }
        }

        /// <summary>
        /// Communication name.  Serial Number
        /// </summary>
        internal override string Name
        {
            get { return m_USBSerialNumber; }
        }

        /// <summary>
        /// Device Type: Integer incremented every time a protocol is changed on the IS.
        /// </summary>
        internal USBDevice DeviceType
        {
            // Recomputed from the serial number on every access.
            get { return CP2102_USB.GetDeviceTypeFromSerial(Name); }
        }

        /// <summary>
        /// Communication Type:  always USB for this class.
        /// </summary>
        internal override string CommType
        {
            get { return "USB"; }
        }

        protected int DataCheckIntervalMS
        {
            get { return m_dataCheckIntervalMS; }
            set { m_dataCheckIntervalMS = value; }
        }

        internal static string[] GetDevices()
        {
            return CP2102_USB.GetInterfaceDevices(CP2102_USB.eDeviceType.SingleChannel);
        }

        internal static string[] GetDevices(CP2102_USB.eDeviceType deviceType)
        {
            return CP2102_USB.GetInterfaceDevices(deviceType);
        }

        /// <summary>
        /// Sets the port state to closed and releases the handle.
        /// </summary>
        internal override void Close()
        {
            // Safe to call repeatedly; only the first call after an open reaches the driver.
            if (m_openFlag)
            {
                CP2102_USB.Close(USBHandle);

                m_openFlag = false;
            }
        }

        /// <summary>
        /// Sets the port state to opened and sets the management class to the opened port.
        /// </summary>
        internal override void Open()
        {
            // A second Open does not reopen, so a new baud rate takes effect only after a Close
            // first.
            if (!m_openFlag)
            {
                m_USBHandle = CP2102_USB.Open(Name, BaudRate);
            }

            // The flag is set even when the port was already open.
            m_openFlag = true;
        }

        /// <summary>
        /// Reads raw bytes from the port and returns them.
        /// </summary>
        /// <param name="cBuf">An array of bytes into which the bytes are read from the port.</param>
        /// <param name="iOffset">The 0-based offset into <see cref="cBuf">cBuf</see>at which bytes from the port should be written.</param>
        /// <param name="iCount">The maximum number of bytes to read.</param>
        /// <returns>The number of bytes read.</returns>
        protected override int PortRead(byte[] cBuf, int iOffset, int iCount)
        {
            return CP2102_USB.Read(USBHandle, ref cBuf, iOffset, iCount);
        }

        /// <summary>
        /// Writes raw bytes to the port.
        /// </summary>
        /// <param name="cBuf">The bytes to send to the port.</param>
        /// <param name="iOffset">The 0-based offset into <see cref="cBuf">cBuf</see> from which bytes should be taken.</param>
        /// <param name="iCount">The maximum number of bytes to write.</param>
        protected override void PortWrite(byte[] cBuf, int iOffset, int iCount)
        {
            // The input flush throws away unread received bytes before every write; streams that
            // must keep them override FlushInputBuffer.
            FlushOutputBuffer();
            FlushInputBuffer();

            CP2102_USB.Write(USBHandle, cBuf, iOffset, iCount);
        }

        /// <summary>
        /// Flushes the input buffers.
        /// </summary>
        protected override void FlushInputBuffer()
        {
            CP2102_USB.FlushBuffers(USBHandle, true, false);
        }

        /// <summary>
        /// Flushes the output buffers.
        /// </summary>
        protected override void FlushOutputBuffer()
        {
            CP2102_USB.FlushBuffers(USBHandle, false, true);
        }

        /// <summary>
        /// Nothing to do here; the baud rate is applied only when the port is opened.
        /// </summary>
        protected override void SetBaudRate()
        {
        }

        public override void Dispose()
        {
            base.Dispose();

            if (m_uiTimer != null)
            {
                // Stopped and nulled after base disposal; a callback already running sees null and
                // skips its work.
                m_uiTimer.Change(Timeout.Infinite, Timeout.Infinite);
                m_uiTimer.Dispose();
                m_uiTimer = null;
            }
        }

        /// <summary>
        /// Returns the string form of the stream.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Requires a serial number of at least 29 characters, otherwise Substring throws
            // ArgumentOutOfRangeException.
            return "USB" + Name.Substring(23,6) + " (" + HardwareName;
        }

        protected override void StartContinuousFlash()
        {
            // On an IFC400, continuous flash keeps the port open with both outputs held active
            // until EndContinuousFlash closes it.
            if (DeviceType == USBDevice.IFC400)
            {
                Open();
                CP2102_USB.SetFlowControl(USBHandle, CP2102_USB.InputStatusFlags.SI_STATUS_INPUT, CP2102_USB.OutputStatusFlags.SI_HELD_ACTIVE, CP2102_USB.OutputStatusFlags.SI_HELD_ACTIVE, CP2102_USB.InputStatusFlags.SI_STATUS_INPUT, CP2102_USB.InputStatusFlags.SI_STATUS_INPUT);
            }
            else
                base.StartContinuousFlash();
        }

        protected override void EndContinuousFlash()
        {
            if (DeviceType == USBDevice.IFC400)
                Close();
            else
                base.EndContinuousFlash();
        }

        protected virtual void DataCheck()
        {
            // this is here for use by the AdvUSBStream class to check for pushbuttons and blind mode without RX events.
            int bytesToRead = BytesToRead;
            // Fires on every poll while bytes are waiting, not only when new bytes arrive.
            if (bytesToRead > 0)                // must have data to send event, no need to check less than zero
            {
                OnRxChanged(this, new EventArgs());   // dataavail event sent when new bytes are detected
            }
        }

        void Timer_EventHandler(object state)
        {
            try
            {
                // Short circuit if the timer has already been disposed of.
                if (m_uiTimer == null)
                    return;

                if (IsOpen)
                {
                    // A zero timeout skips this poll instead of blocking while a command holds the
                    // port.
                    if (COMAccesslock.WaitOne(0, false))
                    {
                        try
                        {
                            DataCheck(); // a virtual function, so that the device can send nonrx events from the timer
                        }
                        finally
                        {
                            COMAccesslock.ReleaseMutex();
                        }
                    }
                }                            
            }
            catch (Exception) { }
            finally
            {
                if (m_uiTimer != null)
                    m_uiTimer.Change(DataCheckIntervalMS, Timeout.Infinite);
            }
        }
    }
}
