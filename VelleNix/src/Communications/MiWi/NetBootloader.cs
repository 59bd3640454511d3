/*
 * Pushes a firmware image to one network node as a series of 1536-byte buffers. Each buffer goes
 * out as 64-byte chunks in data requests. Each reply echoes the chunk offset, size and CRC, and a
 * matching reply sends the next chunk. After the last chunk of a buffer, a write request carries
 * the CRC of the whole buffer, and the node's write acknowledgement starts the next buffer until
 * 33792 bytes are done. A timer from the base class resends the current chunk. _startIndex,
 * _bufferValue and _retryCount carry the position between replies and ticks.
 */
using VelleNix.Firmware;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace VelleNix.Communications.MiWi
{
    /// <summary>
    /// Instance of the bootloader flashing utility used to bulk update a network
    /// </summary>
    internal class NetBootloader : NetworkDiagHelper
    {
        #region Fields (3) 

        private byte[] _byteArray;
        private BootloaderRFC1000 _firmwareFile;
        /// <summary>
        /// Every GetRange below needs the image to hold at least 33792 bytes, since the last buffer
        /// starts at 32256 and spans 1536, or GetRange throws.
        /// </summary>
        private List<byte> _firmwareBytes;
        private int _retryCount = 0;
        /// <summary>
        /// Absolute index of the last chunk sent; OnTick resends from here and replies are checked
        /// against its offset within the buffer.
        /// </summary>
        private int _startIndex;
        /// <summary>
        /// Absolute start of the buffer in progress: 0, 1536, 3072 and so on.
        /// </summary>
        private int _bufferValue;

        private CRCGenerator _crc = new CRCGenerator(CRCGenerator.CRCType.CCITT);

        #endregion Fields 

        #region Constructors (1) 

        internal NetBootloader(RFC1000Beacon beacon, MiWiManager manager,EventHandler onComplete, BootloaderRFC1000 firmwareFile )
            : base(beacon.Address, manager, onComplete)
        {
            _firmwareFile = firmwareFile;
            _firmwareBytes = _firmwareFile.GetFirmwareByteStream();
        }

        #endregion Constructors 

        #region Methods (4) 

        // Protected Methods (4) 

        /// <summary>
        /// Registers the Received Event and starts the erase process
        /// </summary>
        protected override void OnStart()
        {
            // Only data responses from this node reach OnPacketReceived; the base class
            // deregisters the same handler on success or failure.
            _manager.RegisterPacketReceiver(new PacketDirection(PacketReceived,
                                                                Recipient,
                                                                MiWiCommands.FFD_BOOTLOAD_DATA_RESPONSE));

            SendBootloaderPacket(0);
            _bufferValue = 0; 
            StartTimer(2000);
        }

        /// <summary>
        /// Timeout timer expired, resend request
        /// </summary>
        /// <returns>True while retries remain</returns>
        protected override bool OnTick()
        {
            // The count is cleared on each acknowledged chunk or buffer, so the limit covers a stall.
            // Ticks with counts 0 to 4 resend, and the sixth tick returns false so the base class fails the run.
            if(_retryCount++ > 4)
            {
                return false;
            }

            Console.WriteLine("TimeOut Occurred");
            // After a write request this resends the buffer's first chunk, because
            // SendBootloaderWrite sets _startIndex to the buffer start.
            SendBootloaderPacket(_startIndex);
            return true;
        }

        protected override void OnPacketReceived(RxPacket rx)
        {
            if (rx.Command == MiWiCommands.FFD_BOOTLOAD_DATA_RESPONSE)
            {
                switch ((FLASH_COMMANDS)rx.Payload[0])
                {
                    case FLASH_COMMANDS.ERASE_ALL:

                        // Payload layout: [0] flash command, [1..2] echoed offset within the
                        // buffer, [3] echoed size, [4..5] the node's CRC of the chunk.
                        UInt16 byteAddrRcvd = BitConverter.ToUInt16(rx.Payload, 1);
                        byte requestSize = rx.Payload[3];

                        // A reply for any other chunk is ignored and left to the timer; for
                        // example, _startIndex 1600 expects offset 64.
                        if(byteAddrRcvd != (_startIndex % 1536) ||  requestSize != 64)
                            break;

                        byte[] crc = new byte[] { rx.Payload[4] , rx.Payload[5] };
                        byte[] thisChunk = _firmwareBytes.GetRange(_startIndex, BootloaderMessage.ERASE_ALL_NBYTE).ToArray();

                        // A CRC mismatch is also ignored, so the chunk is retransmitted on a later
                        // tick instead of being acknowledged.
                        if (!BinaryExtensions.ByteArraySequenceEqual(_crc.Generate(thisChunk), crc))
                            break;
                        _retryCount = 0;
                        
                        // Offset 1472 plus 64 reaches 1536, so the 24th chunk of a buffer triggers
                        // the write request instead of another chunk.
                        if ((byteAddrRcvd + requestSize) >= 1536)
                        {
                            ResetTimer();
                            // This CRC covers all 1536 bytes from the buffer start, not only the
                            // last chunk.
                            SendBootloaderWrite(_bufferValue, _crc.Generate(_firmwareBytes.GetRange(_bufferValue, 1536).ToArray()));
                            break;
                        }
                        SendBootloaderPacket(_startIndex + requestSize);

                        break;

                    case FLASH_COMMANDS.WRITE_BUFFER: 

                        Console.WriteLine("WRITE BUFFER" + _bufferValue.ToString() + " Complete");
                        // 33792 is 22 buffers of 1536, so the 22nd acknowledgement finishes the
                        // run.
                        _bufferValue = _bufferValue + 1536;
                        _retryCount = 0;
                        if (_bufferValue >= 33792)
                        {
                            Console.WriteLine("Write Successful");
                            OnSuccess();
                            break;
                        }
                        SendBootloaderPacket(_bufferValue);
                        break;

                    case FLASH_COMMANDS.WRITE_BUFFER_ERROR: Console.WriteLine("Error received"); break;

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Sends an erase all bootloader packet
        /// </summary>
        /// <param name="startIndex"></param>
        private void SendBootloaderPacket(int startIndex)
        {
            List<byte> message = _firmwareBytes.GetRange(startIndex, BootloaderMessage.ERASE_ALL_NBYTE);
            CRCGenerator crcGen = new CRCGenerator(CRCGenerator.CRCType.CCITT);
            _byteArray = crcGen.Generate(message.ToArray());
            _startIndex = startIndex;

            List<byte> packet = new List<byte>();
            packet.Add((byte)MiWiServices.QUERY);
            packet.Add((byte)MiWiCommands.FFD_BOOTLOAD_DATA_REQUEST);
            // Offset within the current buffer, two bytes from BitConverter; for example,
            // startIndex 3136 gives 64.
            packet.AddRange(BitConverter.GetBytes((ushort)(startIndex % 1536)));
            packet.Add((byte)BootloaderMessage.ERASE_ALL_NBYTE);
            packet.AddRange(_firmwareBytes.GetRange(startIndex, BootloaderMessage.ERASE_ALL_NBYTE));
            _manager.SendMessageByShortAddress(Recipient, packet);
        }

        private void SendBootloaderWrite(int memoryAddress, byte[] bufferCrc)
        {

            List<byte> message = _firmwareBytes.GetRange(memoryAddress, BootloaderMessage.ERASE_ALL_NBYTE);
            CRCGenerator crcGen = new CRCGenerator(CRCGenerator.CRCType.CCITT);
            _byteArray = crcGen.Generate(message.ToArray());
            _startIndex = memoryAddress;

            List<byte> packet = new List<byte>();
            packet.Add((byte)MiWiServices.QUERY);
            packet.Add((byte)MiWiCommands.FFD_BOOTLOAD_WRITE_REQUEST);
            // The byte address is shifted by 33792 and converted by Bootloader.ByteToWordAddress
            // before being packed as four bytes.
            packet.AddRange(BitConverter.GetBytes((UInt32)(Bootloader.ByteToWordAddress(memoryAddress + 33792))));

            // Dropping the last of the four bytes leaves three address bytes ahead of the two-byte
            // buffer CRC.
            packet.RemoveAt(packet.Count - 1);
            packet.AddRange(bufferCrc);

            _manager.SendMessageByShortAddress(Recipient, packet);
            Console.WriteLine("Bootloader Write Command Sent. Specified address: " + memoryAddress.ToString("X8"));
        }

        /// <summary>
        /// The base tick handler already stops the timer, raises completion and deregisters the
        /// receiver.
        /// </summary>
        protected override void OnFail()
        {

        }

        #endregion Methods 

        /// <summary>
        /// Packet Wrapper for the the specific operation of the bootloader flash
        /// </summary>
        private class BootloaderMessage
        {
            /// <summary>
            /// Chunk size for data requests; 1536 / 64 gives 24 chunks per buffer.
            /// </summary>
            public const byte ERASE_ALL_NBYTE = 64;
        }
    }
}
