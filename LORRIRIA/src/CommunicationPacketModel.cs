/*
 * Models one chunk of serial traffic: when it arrived, its direction, whether it was inserted, and
 * its bytes. The bytes are kept in an observable collection, so data arriving later can be added
 * to the same packet and shown in bound views. ToString writes the time on one line, then the
 * bytes as two-digit hex values separated by spaces.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using LORRIRIA.Properties;

namespace LORRIRIA
{
    public partial class CommunicationPacket
    {
        private readonly AddManyObservableCollection<byte> _dataBytes;
        /// <summary>
        /// Gets the packet's data bytes.
        /// </summary>
        public AddManyObservableCollection<byte> DataBytes
        {
            get { return _dataBytes; }
        }

        private SerialDirection _Direction;
        /// <summary>
        /// Gets the pactet's direction.
        /// </summary>
        public SerialDirection Direction
        {
            get { return _Direction; }
            private set { _Direction = value; }
        }

        private bool _IsInserted;
        /// <summary>
        /// Gets whether or not this packet has been inserted into the collection.
        /// </summary>
        public bool IsInserted
        {
            get { return _IsInserted; }
            private set { _IsInserted = value; }
        }

        private DateTime _TransmitTime;
        /// <summary>
        /// Gets the time the packet was transmitted/received.
        /// </summary>
        public DateTime TransmitTime
        {
            get { return _TransmitTime; }
            private set { _TransmitTime = value; }
        }

        public CommunicationPacket(DateTime arrivalTime, IEnumerable<byte> bytes, SerialDirection direction, bool isInserted)
        {
            TransmitTime = arrivalTime;
            // The bytes are wrapped in an AddManyObservableCollection so later chunks can be added
            // with AddMany and reach bound views.
            _dataBytes = new AddManyObservableCollection<byte>(bytes);
            Direction = direction;
            IsInserted = isInserted;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(TransmitTime.ToString());

            int count = 0;
            foreach (byte value in DataBytes)
            {
                sb.AppendFormat("{0:X02} ", value);
                // Because of the post-increment, the first line break comes after the 17th byte:
                // count is 16 when that byte is checked. After each reset, every later line also
                // holds 17 bytes.
                if (count++ > 15)
                {
                    count = 0;
                    sb.AppendLine();
                }
            }

            return sb.ToString();
        }
    }
}
