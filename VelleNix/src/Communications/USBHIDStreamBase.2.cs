using System;
using System.Threading;
using System.Collections.Generic;

namespace VelleNix.Communications
{
    /// <summary>
    /// USBHIDStream base class is used for CP2110 based USB devices. 
    /// </summary>
    /// <remarks>
    /// CP2110 - http://www.silabs.com/products/interface/usb_to_uart_bridge/pages/cp2110-device.aspx
    /// </remarks>
    abstract internal class USBHIDStreamBase : CommStream
    {
        private string mComName;

        #region Port Required Fields

        private bool mIsOpen;
        private bool mDisposed;
        private System.Threading.Timer mCheckDataTimer;
        private IntPtr mCP2110Handle;

        #endregion

        #region USB Required Fields

        private int mDataCheckIntervalMS;
        private List<byte> mInputBuffer = new List<byte>();
        private object mReadLock = new object();
        private byte[] byteArray = new byte[1024];

        private bool mIsBusy = false;

        #endregion

        /// <summary>
        /// Initializes a new instance of the VelleNix.Communications.USBHIDStreamBase class.
        /// </summary>
        /// <param name="comName">Name used to establish USB connection (i.e. DeviceType + serial number + "-" + DeviceType Serial Number).</param>
        /// <param name="name">Name used to establisth USB connection. (i.e. DeviceType + serial number)</param>
        /// <param name="baudRate">Baud Rate to be used.</param>
        internal USBHIDStreamBase(string comName, string name, params eBaudRates[] baudRate)
            : base(name, baudRate)
        {
            mComName = comName;
            DataCheckIntervalMS = 200;

            // The timer is created disarmed and then armed as a one-shot. Each callback re-arms it
            // in its finally block, so the interval is measured from the end of one poll to the
            // start of the next.
            mCheckDataTimer = new System.Threading.Timer(new TimerCallback(Timer_EventHandler), null, Timeout.Infinite, Timeout.Infinite);
            mCheckDataTimer.Change(DataCheckIntervalMS, Timeout.Infinite);
        }

        /// <summary>
        /// Gets or sets Serial Port Open Status
        /// true = open
        /// false = closed.
        /// </summary>
        internal override bool IsOpen
        {
            get { return (mIsOpen); }

        }

        /// <summary>
        /// Gets the number of bytes available for reading in the receive buffer.
        /// </summary>
        protected override int BytesToRead
        {
            get
            {
                if (mIsOpen)
                {
                    // Reading this property also polls the device and appends new bytes to
                    // mInputBuffer. Because of that, it can raise RxChanged and reschedule the
                    // timer.
                    CheckRead();
                    if (mInputBuffer.Count > 0)
                        DebugOut.WriteLine("USBHIDStreamBase.BytesToRead", "BytesToRead_" + mInputBuffer.Count);
                    return mInputBuffer.Count;
                }
                return 0;
            }
        }

        protected IntPtr USBHandle
        {
            get { return mCP2110Handle; }
            set
            { mCP2110Handle = value; }

        }

        /// <summary>
        /// Gets the name used by the USB.
        /// </summary>
        /// <value>COM#</value>
        internal override string Name
        {
            get { return mComName; }
        }

        internal virtual USBDevice DeviceType
        {
            get { return USBDevice.IFC200; }
        }

        /// <summary>
        /// Gets the Communication type.
        /// </summary>
        /// <value>USB</value>
        internal override string CommType
        {
            get
            {
                return "USB";
            }
        }

        protected int DataCheckIntervalMS
        {
            get { return mDataCheckIntervalMS; }

            set { mDataCheckIntervalMS = value; }
        }

        /// <summary>
        /// Gets the busy state of the stream.
        /// </summary>
        internal override bool IsBusy
        {
            get { return (mIsBusy); }
            set { mIsBusy = value; }
        }

        /// <summary>
        /// Closes the port connection.
        /// </summary>
        internal override void Close()
        {
        }

        /// <summary>
        /// Opens a new port connection.
        /// </summary>
        internal override void Open()
        {
            if (!mIsOpen)
            {
                // A second Open on an already open stream keeps the existing handle instead of
                // opening the device again.
                USBHandle = CP2110.Open(mComName, BaudRate);
            }

            mIsOpen = true;
        }

        #region PortBase Members

        /// <summary>
        /// Port Read
        /// </summary>
        /// <param name="bytes">the response buffer</param>
        /// <param name="offset">the position in the input buffer to read from</param>
        /// <param name="numBytes">the number of bytes to read</param>
        protected override int PortRead(byte[] bytes, int offset, int numBytes)
        {
            // Here offset indexes mInputBuffer, not the destination, and copied bytes always land
            // at bytes[0]. offset + numBytes must not exceed the buffered count, or List.CopyTo
            // throws. The copied bytes are then removed from the buffer.
            mInputBuffer.CopyTo(offset, bytes, 0, numBytes);
            mInputBuffer.RemoveRange(offset, numBytes);
            return numBytes;
        }

        /// <summary>
        /// Port Write 
        /// </summary>
        protected override void PortWrite(byte[] buffer, int offset, int count)
        {
            // Both directions are flushed before every write, so any unread reply from an earlier
            // command is discarded. Only bytes arriving after this write are buffered.
            FlushOutputBuffer();
            FlushInputBuffer();
            CP2110.Write(USBHandle, buffer, offset, count);

        }

        /// <summary>
        /// Discards information in the serial port's incoming buffer.
        /// </summary>
        protected override void FlushInputBuffer()
        {                                                                   
            DebugOut.WriteLine("USBHIDStreamBase.FlushInputBuffer", "Flushed Input Buffer");
            // Both the local copy and the chip's receive buffer are cleared, so stale bytes cannot
            // come back from either one.
            mInputBuffer.Clear();
            CP2110.FlushBuffers(USBHandle, true, false);
        }

        /// <summary>
        /// Discards information in the serial port's outgoing buffer.
        /// </summary>
        protected override void FlushOutputBuffer()
        {
            CP2110.FlushBuffers(USBHandle, false, true);
        }

        protected override void SetBaudRate()
        {
            CP2110.SetBaudRate(USBHandle, BaudRate);
        }

        /// <summary>
        /// Overridden from CommStream, disposes the system resources.
        /// </summary>
        public override void Dispose()
        {
            if (mIsOpen)
            {
                // The handle is closed and base disposal runs before the timer is stopped.
                // mDisposed is set first so that a callback still running cannot re-arm the timer.
                CP2110.Close(USBHandle);
                mIsOpen = false;
            }
            base.Dispose();

            mDisposed = true;
            if (mCheckDataTimer != null)
            {
                mCheckDataTimer.Change(Timeout.Infinite, Timeout.Infinite);
                mCheckDataTimer.Dispose();
                mCheckDataTimer = null;
            }
        }

        /// <summary>
        /// Gets the information about the com port.
        /// </summary>
        /// <returns>Information about the communication port(ser).</returns>
        public override String ToString()
        {
            // Name must hold at least 15 characters, or Substring throws.
            return "USB" + Name.Substring(9, 6) + "_" + HardwareName;
        }

        #endregion

        #region Static Members

        internal static string[] GetDevices()
        {

            string[] headerArray = CP2110.GetInterfaceDevices(CP2102_USB.eDeviceType.SingleChannel);

            return headerArray;
        }

        internal static string[] GetDevices(CP2102_USB.eDeviceType type)
        {
            string[] headerArray = CP2110.GetInterfaceDevices(type);
            return headerArray;
        }
        #endregion Static Members

        #region DataCheck Members

        /// <summary>
        /// Raises the receive event when data is available.
        /// </summary>
        protected virtual void DataCheck()
        {

            // BytesToRead itself polls the device, so this check also pulls in pending bytes.
            if (BytesToRead > 0)
            {
                OnRxChanged(this, new EventArgs());
            }
        }

        #endregion

        #region Read Members

        private void CheckRead()
        {
            // WaitOne(0) skips this poll when another thread holds the port mutex instead of
            // blocking the timer thread. The next tick tries again.
            if (IsOpen && COMAccesslock.WaitOne(0, false))
            {
                try
                {
                    uint bytesRead = 0;

                    lock (mReadLock)
                    {
                        // Up to 1024 bytes per poll are read into the shared byteArray. mReadLock
                        // keeps concurrent polls from overwriting it mid-read.
                        bytesRead = CP2110.Read(USBHandle, ref byteArray, 1024);
                    }

                    if (bytesRead > 0)
                    {
                        for (int i = 0; i < bytesRead; i++)
                            mInputBuffer.Add(byteArray[i]);

                        OnRxChanged(this, new EventArgs());

                        // This asks for an immediate follow-up poll while data is flowing. When
                        // CheckRead runs inside the timer callback, the finally there re-arms with
                        // DataCheckIntervalMS afterwards.
                        TryResetTimer(0);
                    }
                }
                finally
                {
                    COMAccesslock.ReleaseMutex();
                }
            }
        }

        private void Timer_EventHandler(object state)
        {
            try
            {
                // mCheckDataTimer is null only after Dispose, so a late callback does nothing.
                if (this.mCheckDataTimer == null)
                    return;
                CheckRead();
            }
            catch (Exception ex)
            {
                // Non-critical errors are swallowed so that one failed poll does not end polling.
                // The finally still re-arms the timer.
                if (Utils.IsCriticalException(ex))
                    throw;
            }
            finally
            {
                TryResetTimer(this.DataCheckIntervalMS);
            }
        }

        private void TryResetTimer(int interval)
        {
            var timerLocal = mCheckDataTimer;
            if (timerLocal != null)
            {
                // After Dispose the timer is never re-armed. ObjectDisposedException covers a
                // Dispose that lands between this check and Change.
                if (!mDisposed)
                {
                    try
                    {
                        timerLocal.Change(interval, Timeout.Infinite);
                    }
                    catch (ObjectDisposedException)
                    {
                        //race with dispose is ok
                    }
                }
            }
        }

        #endregion

    }
}
