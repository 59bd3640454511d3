using System;
using System.Collections.Generic;
using System.Threading;
using System.Net.Sockets;
using System.Linq;

namespace VelleNix.Communications
{
    internal class TibboStream : CommStream
    {
        #region --Constructors--
        private TibboAnnounceDecoder m_stream;
        private TcpClient client;
        private NetworkStream streamCarrier;
        private List<byte> streamInBuffer;
        private Timer dataCheck;
        private readonly object streamLock = new object();
        private bool _MTU;
        /// <summary>
        /// Polling runs only while this is true; SetMTU keeps the timer in step with it.
        /// </summary>
        private bool MTU
        {
            get { return _MTU; }
        }
        private void SetMTU(bool value)
        {
            this._MTU = value;
            if (MTU)
            {
                // Arms a single 30 ms tick. Each tick re-arms itself, so ticks never overlap.
                dataCheck.Change(30, System.Threading.Timeout.Infinite);
            }
            else
            {
                // Cancels any pending tick. A tick already running will not re-arm, because MTU is
                // now false.
                dataCheck.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
            }
        }
        #endregion
        #region --Public Methods--
        internal override string CommType { get { return Strings.TibboStreamIdentifier + m_stream; } }
        /// <summary>
        /// This method sets up the polling timer and the TCP object, and keeps
        /// the announce decoder that supplies the Network and MAC addresses to 
        /// build a connection with
        /// </summary>
        /// <param name="kb"></param>
        private void InitStream(TibboAnnounceDecoder kb)
        {
            TimerCallback funct = new TimerCallback(DataCheckCallBack);
            // The timer is created disarmed and with no period, so it only fires when Change is
            // called.
            dataCheck = new Timer(funct, null, System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
            // This first tick does nothing until Open sets MTU, because the callback does not
            // re-arm while MTU is false.
            dataCheck.Change(30, System.Threading.Timeout.Infinite);
            client = new TcpClient();
            m_stream = kb;
            m_stream.SetDTR(true);
        }
        internal static string[] GetPortNames()
        {
            return TibboCommManager.GetDevices();
        }

        /// <summary>
        /// Periodically checks the buffer of the port.  
        /// It will also raise an event if data has been received.<br/>
        /// This is an Asynchronous call
        /// </summary>
        /// <param name="stateobj"></param>
        private void DataCheckCallBack(object stateobj)
        {
            if (MTU)
            {
                if (streamCarrier != null)
                {
                    bool dataAvailable = false;
                    lock (streamLock)
                    {
                        if (MTU)
                        {
                            // DataAvailable is captured before draining, so the event fires once per tick
                            // and only when bytes arrived.
                            dataAvailable = streamCarrier.DataAvailable;
                            while (streamCarrier.DataAvailable)
                            {
                                streamInBuffer.Add((byte)streamCarrier.ReadByte());
                            }
                        }
                    }
                    if (dataAvailable)
                    {
                        m_stream.ResetContactTimer();
                        OnRxChanged(this, null);
                    }
                }
                // Re-arms only while MTU is true, so clearing MTU ends the polling chain.
                dataCheck.Change(30, System.Threading.Timeout.Infinite);
            }
        }
        /// <summary>
        /// This method just calls the setbaudrate method in the Tibbo announce decoder.
        /// </summary>
        protected override void SetBaudRate()
        {
            m_stream.SetBaudRate(BaudRate);
        }
        /// <summary>
        /// This method opens a connection to the device over TCP
        /// </summary>
        internal override void Open()
        {
            if (!client.Connected)
            {
                // A fresh TcpClient is made because a closed TcpClient cannot be reconnected.
                client = new TcpClient();
                client.Connect(m_stream.IPAddress);
                // The stream is assigned before polling starts, so the first tick can read from
                // it.
                this.streamCarrier = client.GetStream();
                SetMTU(true);
            }
        }
        /// <summary>
        /// This method closes the connection over Tibbo's Stream.
        /// </summary>
        internal override void Close()
        {
            if (client.Connected)
            {
                // Polling is stopped before the stream and socket are closed.
                lock (streamLock) SetMTU(false);
                streamCarrier.Close();
                client.Close();
            }
        }
        /// <summary>
        /// Closes underlying Socket and Network Stream.
        /// </summary>
        public override void Dispose()
        {
            lock (streamLock) SetMTU(false);
            TcpClient tmpClient = client;
            if (tmpClient != null)
            {
                NetworkStream tmpStream = streamCarrier;
                if (tmpStream != null)
                {
                    tmpStream.Close();
                    tmpStream.Dispose();
                }
                tmpClient.Close();
            }

            base.Dispose();
        }
        #endregion
        #region --Internal Methods--
        /// <summary>
        /// Returns the number of bytes in the stream's buffer
        /// </summary>
        protected override int BytesToRead { get { lock (streamLock) { return this.streamInBuffer.Count; } } }
        /// <summary>
        /// Clears any bytes in the stream's buffer
        /// </summary>
        protected override void FlushInputBuffer() { lock (streamLock) { this.streamInBuffer.Clear(); } }
        /// <summary>
        /// Writes go straight to the NetworkStream, so nothing is held here to flush.
        /// </summary>
        protected override void FlushOutputBuffer()
        { }
        /// <summary>
        /// Determines whether the TCP connection is open.
        /// </summary>
        internal override Boolean IsOpen { get { return this.client.Connected; } }
        /// <summary>
        /// Returns the kit Network's assigned MAC address as a string.
        /// </summary>
        internal override String Name { get { return this.m_stream.MACAddress.ToString(); } }

        /// <summary>
        /// Transfers bytes from the stream's buffer to a variable user-volatile,
        /// user-allocated <seealso cref="byte[]"/>.
        /// </summary>
        /// <param name="b"><seealso cref="byte[]"/> where stream buffer is copied to</param>
        /// <param name="index">start index of b to copy data to</param>
        /// <param name="count">number of bytes to copy to b</param>
        /// <returns>number of bytes copied to b</returns>
        protected override int PortRead(byte[] b, int index, int count)
        {
            // count must not exceed BytesToRead, or CopyTo throws. Bytes are copied before
            // removal, so the oldest bytes are consumed first.
            lock (streamLock)
            {
                this.streamInBuffer.CopyTo(0, b, index, count);
                this.streamInBuffer.RemoveRange(0, count);
            }
            // This always returns the requested count, never a shorter read.
            return count;
        }
        /// <summary>
        /// Send a user created <seealso cref="byte[]"/> to device.
        /// </summary>
        /// <param name="buf"><seealso cref="byte[]"/> to send to the Device.</param>
        /// <param name="offset">Start index of <seealso cref="buf"/> to send to device.</param>
        /// <param name="length">Number of bytes of <seealso cref="buf"/> to send to device.</param>
        protected override void PortWrite(byte[] buf, int offset, int length)
        {
            this.streamCarrier.Write(buf, offset, length);
        }
        #endregion
    }
}
