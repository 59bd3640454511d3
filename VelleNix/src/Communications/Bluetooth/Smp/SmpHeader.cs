/*
 * Holds the eight-byte header that goes before every SMP payload and converts it to and from wire
 * bytes. Messages build one from their encoded payload length, and Parse rebuilds one from the
 * first eight bytes of a received frame. The length and group fields are big-endian. When no
 * sequence number is given, a static counter shared by all headers supplies the next one.
 */
using System;

namespace VelleNix.Communications.Bluetooth.Smp
{
    internal sealed class SmpHeader
    {
        #region Fields

        readonly OpCode _opCode;
        readonly SmpVersion _version;
        readonly byte _flags;
        readonly ushort _length;
        readonly McuMgrGroup _groupId;
        readonly byte _sequenceNumber;
        readonly byte _commandId;
        /// <summary>
        /// SmpResponse.Parse skips this many bytes to reach the CBOR payload.
        /// </summary>
        internal const int HeaderByteLength = 8;

        #endregion // Fields

        #region Constructors

        /// <summary>
        /// Shared by every header built without an explicit sequence number; as a byte it wraps
        /// from 255 back to 0.
        /// </summary>
        static byte _seqNum;

        internal SmpHeader(OpCode opCode, SmpVersion version, ushort length, McuMgrGroup groupId, byte commandId, byte? flags = null, byte? sequenceNumber = null)
        {
            _opCode = opCode;
            _version = version;
            _flags = flags ?? 0;
            _length = length;
            _groupId = groupId;
            // Post-increment hands out the current value and then advances it: a counter at 5
            // gives this header 5 and leaves 6 for the next one. Parse always passes the received
            // number, so parsing never moves the counter.
            _sequenceNumber = sequenceNumber!= null ? (byte)sequenceNumber : _seqNum++;
            _commandId = commandId;
        }

        #endregion // Constructors

        #region Properties

        internal OpCode OpCode
        {
            get { return _opCode; }
        }

        internal SmpVersion Version
        {
            get { return _version; }
        }

        internal byte Flags
        {
            get { return _flags; }
        }

        internal ushort Length
        {
            get { return _length; }
        }

        internal McuMgrGroup GroupId
        {
            get { return _groupId; }
        }

        internal byte SequenceNumber
        {
            get { return _sequenceNumber; }
        }

        internal byte CommandId
        {
            get { return _commandId; }
        }

        #endregion // Properties

        #region Methods

        /// <summary>
        /// Reads bytes 0 to 7 by index, so data must hold at least eight bytes.
        /// </summary>
        internal static SmpHeader Parse(byte[] data)
        {
            // Byte 0 packs the opcode into bits 0 to 2 and the version into bits 3 and 4: 0x0A
            // gives opcode 2 and version 1.
            var opCode = (OpCode)(data[0] & 7);
            var version = (SmpVersion)((data[0] >> 3) & 3);
            var flags = data[1];
            // Big-endian: bytes 0x01 and 0x02 give a length of 258.
            var length = (ushort)((data[2] << 8) + data[3]);
            var groupId = (McuMgrGroup)(((data[4] << 8) + data[5]));
            var sequenceNumber = data[6];
            var commandId = data[7];
            var header = new SmpHeader(opCode, version, length, groupId, commandId, flags, sequenceNumber);

            return header;
        }

        internal byte[] ToBytes()
        {
            // Version is offset at the third bit and operation is offset at the least significant bits.
            var groupId = (ushort)GroupId;
            // Mirrors Parse: version 1 and opcode 2 pack into (1 << 3) + 2 = 10 for byte 0.
            return new[]
            {
                 (byte)((((byte)Version & 3) << 3) + (byte)OpCode),
                 Flags,
                 (byte)(Length >> 8),
                 (byte)Length,
                 (byte)(groupId >> 8),
                 (byte)groupId,
                 SequenceNumber,
                 CommandId
            };
        }

        #endregion // Methods
    }
}
