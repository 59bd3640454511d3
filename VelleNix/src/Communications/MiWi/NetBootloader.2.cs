using System;
using System.Collections.Generic;
using System.Threading;

using MTCommon.Extensions;

namespace VelleNix.Communications.MiWi
{
    /// <summary>
    /// Created by Compound Communicator to update firmware of RFC1000 Nodes in a MiWi network.
    /// </summary>
    internal class NetBootloader : NetworkDiagHelper
    {
        /// <summary>
        /// Number of firmware bytes sent in a single bootloader packet.
        /// </summary>
        private const int PACKET_SIZE = 64;

        /// <summary>
        /// Number of firmware bytes written to flash in one segment.
        /// </summary>
        private const int BOOT_SEGMENT_SIZE = 1536;

        /// <summary>
        /// Total number of firmware bytes to be flashed.
        /// </summary>
        private const int PROGRAM_SIZE_BYTES = 33792;

        /// <summary>
        /// Firmware the device needs to be flashed with.
        /// </summary>
        BootloaderRFC1000 Firmware;

        /// <summary>
        /// A Copy of the Firmware as bytes, so that Segments of it can be easily extracted.
        /// </summary>
        List<byte> FirmwareByteStream;

        /// <summary>
        /// Used to count how many times the timer has run out.
        /// </summary>
        int TotalAttempts = 0;

        /// <summary>
        /// Stores the CRC to be sent to the Target.
        /// </summary>
        private byte[] SegmentCRC;

        /// <summary>
        /// This creates the CRC checksum to be sent to the Target
        /// </summary>
        private CRCGenerator CRCGenerator = new CRCGenerator(CRCGenerator.CRCType.CCITT);

        /// <summary>
        /// Position Counter starting at 0.
        /// Updates with a new target position when the sent
        /// position is confirmed by the device or data is written successfully.
        /// </summary>
        private int Position = 0;

        /// <summary>
        /// Start of the firmware segment currently being flashed.
        /// </summary>
        private int FlashPosition = 0;

        /// <summary>
        /// Stores the firmware to be sent to the Target.
        /// </summary>
        internal NetBootloader(RFC1000Beacon device, MiWiManager manager, EventHandler DiagDoneBackup, BootloaderRFC1000 fw)
            : base(device.Address, manager, DiagDoneBackup)
        {
            // The transfer runs as 22 segments of 1536 bytes, each sent as 24 packets of 64 bytes
            // (22 x 1536 = 33792).
            Firmware = fw;

            // The stream must hold at least PROGRAM_SIZE_BYTES bytes, because the last segment
            // reads GetRange(32256, 1536); a shorter list makes GetRange throw.
            FirmwareByteStream = Firmware.GetFirmwareByteStream();
        }

        /// <summary>
        /// Registered as <see cref="NetworkDiagHelper._manager"/>'s <see cref="PacketReceivedEvent"/> in <see cref="NetworkDiagHelper.Start"/>.
        /// Overriden from <see cref="NetworkDiagHelper"/> class to do the actual work needed when the class's <see cref="NetworkDiagHelper.Start"/> is called.
        /// </summary>
        protected override void OnStart()
        {
            // Register Packet Receiver for received Bootloader commands
            // Pass it up the chain of packet receivers
            _manager.RegisterPacketReceiver(new PacketDirection(PacketReceived, Recipient, MiWiCommands.FFD_BOOTLOAD_DATA_RESPONSE));

            //Initialize the Download Operation by telling Device to free its memory
            //for Code Segment storage
            SendBootloaderPacket(0);

            //Start the Operation by initializing the position Counter to 0
            FlashPosition = 0;

            //Restart Timer to 2 seconds
            StartTimer(2000);
        }

        /// <summary>
        /// Registered as <see cref="NetworkDiagHelper.TimeoutTimer_Tick"/>. Overriden from <see cref="NetworkDiagHelper"/> class to do the actual work needed when the class's <see cref="NetworkDiagHelper.Start"/>
        /// is called and the appropriate amount of time has passed.
        /// </summary>
        /// <returns> See return value of <see cref="NetworkDiagHelper.TimeoutTimer_Tick"/>.</returns>
        protected override bool OnTick()
        {
            //devices need more attempts,
            //its hard to find out just what state theyre in
            //since RFC1000's v2.4.4z, compy still sometimes
            //unreliable with passing packets through certain devices to reach other ones
            if (TotalAttempts++ > 4)
                return false;

            // The post-increment lets the ticks that see TotalAttempts 0 to 4 resend, so the sixth
            // expiry fails the operation. The count covers the whole transfer, not a single
            // packet.
            Console.WriteLine("Attempt #");
            // After a segment write, Position equals FlashPosition, so a lost write confirmation
            // restarts that segment from its first packet.
            SendBootloaderPacket(Position);

            return true;
        }


        /// <summary>
        /// Registered with <see cref="NetworkDiagHelper.PacketReceived"/>.Overriled from <see cref="NetworkDiagHelper"/> class to do the actual work needed when the class's
        /// <see cref="NetworkDiagHelper.PacketReceived"/> method is called.
        /// </summary>
        /// <param name="packet">Packet Received.</param>
        protected override void OnPacketReceived(RxPacket packet)
        {
            if (packet.Command == MiWiCommands.FFD_BOOTLOAD_DATA_RESPONSE)
            {
                // Status byte: 0 means a packet was stored, 1 means a segment was written, 2 means
                // corruption. Any other value is ignored.
                switch (packet.Payload[0])
                {
                    //message from the device,
                    //received a file segment
                    //now it needs to be written
                    //and evaluated
                    case 0:
                        //Recombine two bytes from device back into an integer to evaluate against
                        ushort WordOffset = BitConverter.ToUInt16(packet.Payload, 1);

                        // Bytes 1-2 are read little-endian, matching BitConverter.GetBytes in
                        // SendBootloaderPacket. Only an echo of the current packet is accepted
                        // (offset Position % 1536, length 64). For example, Position 1600 expects
                        // offset 64. Anything else is dropped and left to the timer.
                        byte DataLength = packet.Payload[3];

                        //Check for duplicates. This can happen where
                        //one packet's device response was bungled at some point and duplicate
                        //packets have been transfered, or the device had some inexplicable response
                        if (WordOffset != (Position % 1536) || DataLength != NetBootloader.PACKET_SIZE)
                            break;

                        //And check the actual sent CRC
                        byte[] CheckCRC = new byte[] { packet.Payload[4], packet.Payload[5] };
                        // Bytes 4-5 must equal the CRC of the 64 bytes at Position. On a mismatch
                        // the packet is dropped and a later tick resends the same data.
                        if (!CRCGenerator.Generate(FirmwareByteStream.GetRange(Position, NetBootloader.PACKET_SIZE).ToArray()).IsEqualTo(CheckCRC))
                        {
                            //CRC error!
                            break;
                        }

                        //In this case posData.data.length is one below
                        //pos value(sending 64 bytes on each)
                        //and 64*24=1536 total bytes(and its also the byte sequence that repeats)
                        if (WordOffset + DataLength >= NetBootloader.BOOT_SEGMENT_SIZE)
                        {
                            //end of the file
                            ResetTimer();
                            // The last packet of a segment has offset 1472, and 1472 + 64 = 1536.
                            // The write carries a CRC over all 1536 bytes from FlashPosition, not
                            // over one packet. ResetTimer above gives the write a full interval.
                            SendBootloaderWrite(FlashPosition, CRCGenerator.Generate(FirmwareByteStream.GetRange(FlashPosition, NetBootloader.BOOT_SEGMENT_SIZE).ToArray()));
                        }
                        else
                        {
                            //ready for the next 64 bytes
                            ResetTimer();
                            SendBootloaderPacket(Position + packet.Payload[3]);
                        }
                        break;
                    //received written confirmation
                    case 1:
                        // Each confirmation advances FlashPosition by 1536, so the transfer
                        // completes after 22 of them.
                        Console.WriteLine("Successful write on " + FlashPosition + ".");

                        //Go on to the next 1536 bytes
                        FlashPosition += NetBootloader.BOOT_SEGMENT_SIZE;

                        //Program is complete, no crash or error
                        if (FlashPosition >= NetBootloader.PROGRAM_SIZE_BYTES)
                        {
                            Console.WriteLine("Successful MW probe flash complete!");
                            // OnSuccess stops the timer and deregisters the receiver before
                            // completion is reported.
                            OnSuccess();

                        }
                        else
                        {
                            //tell client to get another 1536 bytes
                            ResetTimer();
                            SendBootloaderPacket(FlashPosition);
                        }
                        break;
                    //corruption while transferring
                    case 2:
                        // Nothing is resent here. Recovery relies on the next timer tick resending
                        // the packet at Position.
                        Console.WriteLine("Corrupt packet received. Restarting.");

                        break;
                }
            }
        }

        /// <summary>
        /// Broadcasts BootloaderWrite packet to Recipient
        /// </summary>
        /// <param name="pos">Integer representing sliding position</param>
        private void SendBootloaderPacket(int pos)
        {
            // pos + 64 must stay within the stream, or GetRange throws.
            List<byte> data = FirmwareByteStream.GetRange(pos, NetBootloader.PACKET_SIZE);
            CRCGenerator gen = new CRCGenerator(CRCGenerator.CRCType.CCITT);
            SegmentCRC = gen.Generate(data.ToArray());
            // Position is set before sending so the reply check in OnPacketReceived compares
            // against this packet.
            Position = pos;

            List<byte> packet = new List<byte>();

            // Layout: type, command, 2-byte little-endian offset within the segment, length 64,
            // then the 64 data bytes, for 69 bytes in all.
            packet.Add((byte)MessageType.ApplicationLogic);
            packet.Add((byte)MiWiCommands.FFD_BOOTLOAD_REQUEST);
            // pos % 1536 is below 1536, so it fits a UInt16. For example, pos 3136 sends offset
            // 64.
            packet.AddRange(BitConverter.GetBytes((UInt16)(pos % BOOT_SEGMENT_SIZE)));
            packet.Add(NetBootloader.PACKET_SIZE);
            packet.AddRange(FirmwareByteStream.GetRange(pos, NetBootloader.PACKET_SIZE));

            _manager.SendMessageByShortAddress(Recipient, packet);

            return;
        }

        /// <summary>
        /// Asks the node to write its collected segment at an address derived from pos, checked by
        /// crc. Position becomes pos, so a timeout retry resends the segment's first packet.
        /// </summary>
        private void SendBootloaderWrite(int pos, byte[] crc)
        {
            List<byte> data = FirmwareByteStream.GetRange(pos, NetBootloader.PACKET_SIZE);
            CRCGenerator gen = new CRCGenerator(CRCGenerator.CRCType.CCITT);
            SegmentCRC = gen.Generate(data.ToArray());
            Position = pos;

            List<byte> packet = new List<byte>();
            packet.Add((byte)MessageType.ApplicationLogic);
            packet.Add((byte)MiWiCommands.FFD_BOOTLOAD_WRITE);

            //program starts word position at 33792 on flash
            packet.AddRange(BitConverter.GetBytes((UInt32)Bootloader.ByteToWordAddress(pos + NetBootloader.PROGRAM_SIZE_BYTES)));
            //convert from 4 byte to 3 byte
            packet.RemoveAt(packet.Count - 1);
            // Only the three low bytes of the converted address are kept, so the ByteToWordAddress
            // result must fit in 24 bits. For pos 1536 its argument is 1536 + 33792 = 35328. The
            // segment CRC follows.
            packet.AddRange(crc);

            _manager.SendMessageByShortAddress(Recipient, packet);

            Console.WriteLine("Flash Writing: Position is " + pos.ToString("x"));

            return;
        }

        /// <summary>
        /// Operation has failed. Nothing further needs to be done here.
        /// </summary>
        protected override void OnFail()
        {
        }

    }
}
