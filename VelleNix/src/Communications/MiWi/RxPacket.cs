/*
 * Parses one received MiWi frame in its constructor and checks it in order: empty frame, header
 * byte, minimum length, then CRC for some commands. The first check that fails records its reason
 * and stops parsing. The object is always built, so a caller must read Failed before trusting
 * Address, Command, Payload, RSSI or LQI, because these stay at their defaults when parsing stops
 * early. ArrivalTime is stamped in UTC once the header and length checks pass.
 */
using MTCommon.Extensions;
using System;
using System.ComponentModel;

namespace VelleNix.Communications.MiWi
{
    /// <summary>
    /// This is the packet structure for the MiWi Packets received from the devices
    /// </summary>
    internal class RxPacket
    {
        internal RxPacket(byte[] bytes)
        {
            if(bytes.Length == 0)
            {
                PacketFail(enumPacketFailureReason.ZeroPacketLength);
                return;
            }

            if (bytes[0] != 42)
            {
                PacketFail(enumPacketFailureReason.InvalidHeaderByte0);
                return;
            }

            // A frame must have at least 14 bytes: the header byte plus the address and header
            // bytes read below.
            if (bytes.Length <= 13)
            {
                PacketFail(enumPacketFailureReason.PacketLengthAddressBytes);

                return;
            }
            Address = new MiWiAddressStruct(bytes, 1, true);

            if (bytes.Length > 13)
            {
                // The payload is everything from index 14 to the end. For example, a 20-byte frame
                // gives a 6-byte payload (indexes 14–19). The last two bytes, read later as RSSI
                // and LQI, are also part of it.
                Payload = new byte[bytes.Length - 14];
                Array.Copy(bytes, 14, Payload, 0, Payload.Length);
            }
            else
                Payload = new byte[0];

            // Index 5 lies inside the address bytes read at 54 and is also the first byte covered
            // by the CRC check.
            Command = (MiWiCommands)bytes[5];
            ArrivalTime = DateTime.UtcNow;

            switch (Command)
            {
                case MiWiCommands.REPORT_TARGETED_XMISSION:
                case MiWiCommands.RFC1000_BEACON:
                case MiWiCommands.REPORT_ANNOUNCE_LOGGER:

                    // The CCITT CRC is checked only for these three commands; every other command
                    // skips this check.
                    CRCGenerator Test = new CRCGenerator(CRCGenerator.CRCType.CCITT);
                    byte[] testBuffer = new byte[bytes.Length - 5]; //-2 bytes @ 'msp430CRC' and -3 bytes @ 'type,src0,src1'
                    Array.Copy(bytes, 5, testBuffer, 0, testBuffer.Length);

                    if (!Test.Test(testBuffer))
                    {
                        // A payload starting with 'F' returns without marking the frame as failed,
                        // but RSSI and LQI are left at 0.
                        if (Payload.Length > 0 && Payload[0] == 'F')
                            return;//system error packet
                        else
                        {
                            PacketFail(enumPacketFailureReason.CRCFail);
                            return;
                        }
                    }
                    break;
            }

            RSSI = bytes[bytes.Length - 2];
            LQI = bytes[bytes.Length - 1];
        }

        internal enum enumPacketFailureReason
        {
            None = 0,
            Unknown = 1,
            [Description("Invalid header (byte 0)")] InvalidHeaderByte0 = 2,
            [Description("Zero Packet Length")] ZeroPacketLength = 3,
            [Description("CRC failure")] CRCFail = 4,
            [Description("Packet length (address bytes)")] PacketLengthAddressBytes = 5
        }
        /// <summary>
        /// Sets the reason before the flag, and every failure path returns right after calling it.
        /// </summary>
        private void PacketFail(enumPacketFailureReason reason)
        {
            FailureReason = reason;
            Failed = true;
        }

        internal MiWiAddressStruct Address { get; private set; }
        internal DateTime ArrivalTime { get; private set; }

        internal MiWiCommands Command { get; private set; }

        internal byte[] Payload { get; private set; }

        internal bool Failed { get; private set; }
        internal enumPacketFailureReason FailureReason { get; private set; }

        internal byte RSSI { get; private set; }
        internal byte LQI { get; private set; }
    }
}
