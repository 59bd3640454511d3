using System;
using System.ComponentModel;
using System.Dynamic;
using MTCommon.Extensions;

namespace VelleNix.Communications.MiWi
{
    /// <summary>
    /// Represents a packet received from a radio
    /// </summary>
    internal class RxPacket
    {
        /// <summary>
        /// Create a new RxPacket
        /// </summary>
        /// <param name="bytes">Raw bytes received from the radio (Macro)</param>
        internal RxPacket(byte[] bytes)
        {
            // Checks run in this order so bytes[0] is read only once the array is non-empty. A
            // failed packet returns early, leaving Payload null and Address, Command and
            // ArrivalTime at their defaults, so callers must test Failed before using them.
            if (bytes.Length == 0)
            {
                PacketFail(enumPacketFailureReason.ZeroPacketLength);
                return;
            }
            else if (bytes[0] != 0x2A)
            {
                PacketFail(enumPacketFailureReason.InvalidHeaderByte0);
                return;
            }
            else if (bytes.Length <= 13)
            {
                // An accepted frame is at least 14 bytes: a header byte, address fields from
                // offset 1, and a payload from offset 14.
                PacketFail(enumPacketFailureReason.PacketLengthAddressBytes);
                return;
            }

            Address = new MiWiAddressStruct(bytes, 1, true);
            if (bytes.Length > 13)
            {
                // The payload runs from offset 14 to the end, so it still ends with the RSSI and
                // LQI bytes. A 20-byte frame gives a 6-byte payload (bytes 14 to 19), and a
                // 14-byte frame gives an empty one.
                Payload = new byte[bytes.Length - 14];
                Array.Copy(bytes, 14, Payload, 0, Payload.Length);
            }
            else
            {
                Payload = new byte[0];
            }

            Command = (MiWiCommands)bytes[5];
            ArrivalTime = DateTime.UtcNow;

            switch (Command)
            {
                case MiWiCommands.REPORT_ANNOUNCE_LOGGER:
                case MiWiCommands.REPORT_TARGETED_XMISSION:
                case MiWiCommands.RFC1000_BEACON:
                    // Only these three commands are CRC-checked; others are accepted without a
                    // check. The checked span runs from the command byte at offset 5 to the end of
                    // the frame, so a 20-byte frame checks 15 bytes.
                    CRCGenerator testcrc = new CRCGenerator(CRCGenerator.CRCType.CCITT);
                    byte[] crcbytes = new byte[bytes.Length - 5];
                    Array.Copy(bytes, 5, crcbytes, 0, crcbytes.Length);

                    if (!testcrc.Test(crcbytes))
                    {
                        // A payload starting with 70 is accepted even though the CRC failed, but
                        // returning here leaves RSSI and LQI at zero.
                        if (Payload.Length > 0 && Payload[0] == 70)
                            return;
                        PacketFail(enumPacketFailureReason.CRCFail);
                        return;
                    }
                    break;
            }

            // On every frame that reaches this point, the last two bytes are the signal strength
            // and link quality.
            RSSI = bytes[bytes.Length - 2];
            LQI = bytes[bytes.Length - 1];

        }

        /// <summary>
        /// Mark this packet as failed, and specify a reason to note for research purposes
        /// </summary>
        /// <param name="reason">Why the packet failed.</param>
        private void PacketFail(enumPacketFailureReason reason)
        {
            FailureReason = reason;
            Failed = true;
        }

        /// <summary>
        /// Incoming Long Address
        /// </summary>
        internal MiWiAddressStruct Address { get; private set; }
        /// <summary>
        /// The UTC arrive time this packet was created. If for some reason it failed,
        /// the actual system time when it was recognized to have failed.
        /// </summary>
        internal DateTime ArrivalTime { get; private set; }
        /// <summary>
        /// Command
        /// </summary>
        internal MiWiCommands Command { get; private set; }
        /// <summary>
        /// Payload of the message received.
        /// </summary>
        internal byte[] Payload { get; private set; }
        /// <summary>
        /// Whether this packet failed a CRC check, or if for some reason it didn't construct properly due
        /// to some unknown data.
        /// </summary>
        internal bool Failed { get; private set; }
        /// <summary>
        /// If the packet failed
        /// </summary>
        internal enumPacketFailureReason FailureReason { get; private set; }

        /// <summary>
        /// This is the power of the received signal (in dBm)
        /// </summary>
        internal byte RSSI { get; private set; }
        /// <summary>
        /// This is the quality indicator of the received signal
        /// </summary>
        internal byte LQI { get; private set; }

        internal enum enumPacketFailureReason
        {
            None = 0,
            Unknown = 1,
            [Description("Invalid header (byte 0)")]
            InvalidHeaderByte0 = 2,
            [Description("Zero Packet Length")]
            ZeroPacketLength = 3,
            [Description("CRC failure")]
            CRCFail = 4,
            [Description("Packet length (address bytes)")]
            PacketLengthAddressBytes = 5,
        }
    }
}
