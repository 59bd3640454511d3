/*
 * Presents a CP2110 USB device as a CommStream by polling it with a one-shot timer, appending
 * received bytes to an in-memory input list and raising OnRxChanged, while PortRead takes bytes
 * back out of that list. The constructor creates the timer and arms it, and each tick rearms it at
 * DataCheckIntervalMS. CheckRead also rearms it with a zero delay when it receives data. Device
 * reads happen only when COMAccesslock can be taken without waiting, so a poll is skipped rather
 * than blocked. Dispose closes the handle, sets _stop and disposes the timer, which ends the rearm
 * loop.
 */
using VelleNix.Management;
using System;
using System.Collections.Generic;
using System.Threading;

namespace VelleNix.Communications
{
    internal abstract class USBHIDStreamBase : CommStream
    {
        #region Constructor
        internal USBHIDStreamBase(string name, string commType, params eBaudRates[] supportedBaudRates)
            : base(commType, supportedBaudRates)
        {
            _name = name;

            // The interval must be set before the timer is armed on the next line. Polling starts
            // here, before Open, but CheckRead does nothing until IsOpen is true.
            DataCheckIntervalMS = 200;
            _timer = new System.Threading.Timer(Timer_EventHandler, null, Timeout.Infinite, Timeout.Infinite);
            _timer.Change(DataCheckIntervalMS, Timeout.Infinite);
        }
        #endregion

        #region Data Members
        private string _name;
        private bool _Opened = false;
        /// <summary>
        /// Bytes received from the device but not yet consumed. CheckRead appends to it, and
        /// PortRead and FlushInputBuffer remove from it.
        /// </summary>
        private readonly List<byte> _InputBuffer = new List<byte>();
        private readonly object _lockRead = new object();
        /// <summary>
        /// Scratch buffer for CP2110.Read, which is asked for at most 1024 bytes. Only the first
        /// totalBytesRead entries are copied out.
        /// </summary>
        private byte[] _buffer = new byte[1024];
        /// <summary>
        /// Set by Dispose so that TryResetTimer no longer rearms the timer.
        /// </summary>
        private bool _stop = false;
        private System.Threading.Timer _timer;
        private IntPtr _usbDevice = IntPtr.Zero;
        private int _dataCheckIntervalMS = 0;
        private bool _isBusy = false;
        #endregion

        #region Properties
        internal override bool IsOpen
        {
            get
            {
                return _Opened;
            }
        }
        /// <summary>
        /// Polls the device first, so the count includes bytes that have just arrived. Returns 0
        /// without touching the device while not opened.
        /// </summary>
        protected override int BytesToRead
        {
            get
            {
                if (_Opened)
                {
                    CheckRead();
                    if (_InputBuffer.Count > 0)
                    {
                        DebugOut.WriteLine("SerialStream", "BytesToRead: " + _InputBuffer.Count.ToString());
                    }
                    return _InputBuffer.Count;
                }

                return 0;
            }
        }
        protected IntPtr USBHandle
        {
            get
            {
                return _usbDevice;
            }
            set
            {
                _usbDevice = value;
            }
        }
        internal override string Name
        {
            get
            {
                return _name;
            }
        }
        internal virtual USBDevice DeviceType
        {
            get
            {
                return USBDevice.IFC200;
            }
        }
        internal override string CommType
        {
            get { return "USB"; }
        }
        protected int DataCheckIntervalMS
        {
            get
            {
                return this._dataCheckIntervalMS;
            }
            set
            {
                this._dataCheckIntervalMS = value;
            }
        }
        internal override bool IsBusy
        {
            get
            {
                return _isBusy;
            }
            set
            {
                _isBusy = value;
            }
        }
        #endregion

        #region Public Methods
        internal override void Close() { }

        /// <summary>
        /// The device is opened only on the first call, and later calls just leave _Opened set.
        /// </summary>
        internal override void Open()
        {
            if (!_Opened)
            {
                USBHandle = CP2110.Open(Name, BaudRate);
            }

            _Opened = true;
        }

        /// <summary>
        /// offset indexes the input list, not the destination, and copying always starts at
        /// buffer[0]. For example, with the list [A,B,C,D], offset 0 and count 3, buffer gets A,B,C
        /// and the list keeps D. offset+count must stay within the list.
        /// </summary>
        protected override int PortRead(byte[] buffer, int offset, int count)
        {
            _InputBuffer.CopyTo(offset, buffer, 0, count);
            _InputBuffer.RemoveRange(offset, count);
            return count;
        }

        /// <summary>
        /// Clears the device buffers and the local input list before sending, so any unread
        /// received bytes are discarded. Only data arriving after this point is seen as the reply.
        /// </summary>
        protected override void PortWrite(byte[] buffer, int offset, int count)
        {
            FlushOutputBuffer();
            FlushInputBuffer();
            CP2110.Write(USBHandle, buffer, offset, count);
        }

        protected override void FlushInputBuffer()
        {
            DebugOut.WriteLine("SerialStream", "FlushInputBuffer");
            _InputBuffer.Clear();
            CP2110.FlushBuffers(USBHandle, true, false);
        }

        protected override void FlushOutputBuffer()
        {
            CP2110.FlushBuffers(USBHandle, false, true);
        }

        protected override void SetBaudRate()
        {
            CP2110.SetBaudRate(USBHandle, BaudRate);
        }

        #endregion

        #region IDisposable Members
        /// <summary>
        /// The handle is closed before the timer stops. Nulling _timer makes a pending
        /// Timer_EventHandler return early and makes TryResetTimer skip.
        /// </summary>
        public override void Dispose()
        {
            if (_Opened)
            {
                CP2110.Close(USBHandle);
                _Opened = false;
            }

            base.Dispose();

            _stop = true;

            if (_timer != null)
            {
                _timer.Change(Timeout.Infinite, Timeout.Infinite);
                _timer.Dispose();
                _timer = null;
            }
        }
        #endregion

        #region Overrides
        public override string ToString()
        {
            // Takes six characters starting at index 9 of Name, so Name must be at least 15
            // characters long.
            return "USB" + Name.Substring(9, 6) + " @" + HardwareName;
        }
        #endregion

        #region Statics
        internal static string[] GetDevices()
        {
            return CP2110.GetInterfaceDevices(CP2102_USB.eDeviceType.SingleChannel);
        }

        internal static string[] GetDevices(CP2102_USB.eDeviceType type)
        {
            return CP2110.GetInterfaceDevices(type);
        }
        #endregion

        #region Virtuals
        /// <summary>
        /// Checking BytesToRead also polls the device through CheckRead, so any new bytes are
        /// pulled in before the event is raised.
        /// </summary>
        protected virtual void DataCheck()
        {
            if (this.BytesToRead > 0)
            {
                this.OnRxChanged(this, new EventArgs());
            }
        }
        #endregion

        /// <summary>
        /// WaitOne(0) tries the mutex without blocking, and the finally releases it only on the
        /// path where it was acquired. _lockRead serializes use of the shared _buffer.
        /// </summary>
        private void CheckRead()
        {
            if (this.IsOpen && this.COMAccesslock.WaitOne(0, false))
            {
                try
                {
                    uint totalBytesRead;
                    lock (this._lockRead)
                    {
                        totalBytesRead = CP2110.Read(this.USBHandle, ref this._buffer, 1024);
                    }
                    if (totalBytesRead > 0)
                    {
                        for (int i = 0; i < totalBytesRead; i++)
                        {
                            this._InputBuffer.Add(this._buffer[i]);
                        }
                        this.OnRxChanged(this, new EventArgs());
                        this.TryResetTimer(0);
                    }
                }
                finally { this.COMAccesslock.ReleaseMutex(); }
            }
        }

        /// <summary>
        /// Critical exceptions are rethrown. All others are swallowed so that polling continues,
        /// and the timer is then rearmed at the normal interval.
        /// </summary>
        private void Timer_EventHandler(object sender)
        {
            try
            {
                if (this._timer == null)
                    return;
                this.CheckRead();
            }
            catch (Exception ex)
            {
                if (VelleNix.Utils.IsCriticalException(ex))
                    throw;
            }
            this.TryResetTimer(this.DataCheckIntervalMS);
        }

        /// <summary>
        /// Dispose may run on another thread between the null check and Change, so
        /// ObjectDisposedException is expected there and ignored.
        /// </summary>
        private void TryResetTimer(int intervalMS)
        {
            if (_timer != null)
            {
                if (!_stop)
                {
                    try
                    {
                        _timer.Change(intervalMS, Timeout.Infinite);
                    }
                    catch (System.ObjectDisposedException) { } // timer has been disposed
                }
            }
        }
    }
}
