/*
 * CommStream for the Bluetooth provider that carries no data. Open and Close do nothing, IsOpen is
 * false and BytesToRead is zero, while flushing, setting the baud rate, reading and writing all
 * throw NotImplementedException.
 */
using System;

namespace VelleNix.Communications.Bluetooth
{
    internal class BluetoothProviderStream : CommStream
    {
        internal const string KeyName = "BT";

        /// <summary>
        /// A fresh GUID is returned on each read, so two reads of Name never match.
        /// </summary>
        internal override string Name => Guid.NewGuid().ToString();

        internal override bool IsOpen => false;

        internal override string CommType => "BT";

        protected override int BytesToRead => 0;

        internal override void Open()
        {
        }

        internal override void Close()
        {
        }

        protected override void FlushInputBuffer()
        {
            throw new NotImplementedException();
        }

        protected override void FlushOutputBuffer()
        {
            throw new NotImplementedException();
        }

        protected override void SetBaudRate()
        {
            throw new NotImplementedException();
        }

        protected override int PortRead(byte[] buffer, int offset, int count)
        {
            throw new NotImplementedException();
        }

        protected override void PortWrite(byte[] buffer, int offset, int count)
        {
            throw new NotImplementedException();
        }
    }
}
