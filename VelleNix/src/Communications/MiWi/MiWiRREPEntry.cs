using System;
using System.Text;
using MTCommon.Extensions;

namespace VelleNix.Communications.MiWi
{
    /// <summary>
    /// MiWi RREP Entry class which contains assorted information about nodes and routes
    /// </summary>
    internal class MiWiRREPEntry
    {
        /// <summary>
        /// The destination of the route
        /// </summary>
        /// <value>The destination.</value>
        internal MiWiAddressStruct Destination { get; private set; }
        /// <summary>
        /// The next hop for the route, the address to give packets to when trying to reach destination
        /// </summary>
        /// <value>The next hop.</value>
        internal MiWiAddressStruct NextHop { get; private set; }
        /// <summary>
        /// The long CRC of the route
        /// </summary>
        /// <value>The long CRC.</value>
        public UInt16 LongCRC { get; private set; }
        /// <summary>
        /// The path cost of the route
        /// </summary>
        /// <value>The path cost.</value>
        public ushort PathCost { get; private set; }
        /// <summary>
        /// The number of hops away the destination is.
        /// </summary>
        /// <value>The hops.</value>
        public Int32 Hops { get; private set; }
        /// <summary>
        /// The number of seconds since data was exchanged on this route
        /// </summary>
        /// <value>The age.</value>
        public Int32 Age { get; private set; }
        /// <summary>
        /// The status of the route
        /// </summary>
        /// <value>The status.</value>
        public RREPStatusBits Status { get; private set; }
        /// <summary>
        /// Status bits set for RREP
        /// </summary>
        public struct RREPStatusBits
        {
            /// <summary>
            /// Route Failures are when a packet is sent on this route to destination but it either has no ACK or not enough resources
            /// </summary>
            /// <value>The route failures.</value>
            public Int32 RouteFailures { get; private set; }
            /// <summary>
            /// If set, route to destination is currently in use
            /// </summary>
            /// <value><c>true</c> if in use; otherwise, <c>false</c>.</value>
            public Boolean InUse { get; private set; }
            /// <summary>
            /// If set, route to destination is ready to use
            /// </summary>
            /// <value><c>true</c> if resolved; otherwise, <c>false</c>.</value>
            public Boolean Resolved { get; private set; }
            /// <summary>
            /// If set, route to destination is not allowed (blocked) for reasons unknown
            /// </summary>
            /// <value><c>true</c> if blocked; otherwise, <c>false</c>.</value>
            public Boolean Blocked { get; private set; }
            /// <summary>
            /// If set, no route known to destination so node is broadcasting WHOIS to
            /// determine it
            /// </summary>
            /// <value><c>true</c> if whois; otherwise, <c>false</c>.</value>
            public Boolean WHOIS { get; private set; }
            /// <summary>
            /// If set, the WHOIS has been resolved
            /// </summary>
            /// <value><c>true</c> if whois resolved; otherwise, <c>false</c>.</value>
            public Boolean WHOISResolved { get; private set; }

            /// <summary>
            /// Initializes a new instance of the <see cref="RREPStatusBits" /> struct.
            /// </summary>
            /// <param name="statusBits">The status bits.</param>
            public RREPStatusBits(Byte statusBits)
                : this()
            {
                // Bits 0-2 hold a failure count from 0 to 7, so 0x1B gives 3. Each flag below
                // reads one of bits 3 through 7 through BitTest.
                RouteFailures = statusBits & 0x07;
                InUse = statusBits.BitTest(3);
                Resolved = statusBits.BitTest(4);
                Blocked = statusBits.BitTest(5);
                WHOIS = statusBits.BitTest(6);
                WHOISResolved = statusBits.BitTest(7);
            }

            /// <summary>
            /// Returns a <see cref="System.String" /> that represents this instance.
            /// </summary>
            /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
            public override String ToString()
            {
                String statusString = String.Empty;
                statusString += "Failed Routes: " + RouteFailures + " ";
                statusString += (InUse ? "In Use " : String.Empty);
                statusString += (Blocked ? "Blocked " : String.Empty);
                statusString += (WHOIS ? "WHOIS issued " : String.Empty);
                statusString += (WHOISResolved ? "WHOIS resolved." : String.Empty);
                return statusString;
            }
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="MiWiRREPEntry" /> class.
        /// </summary>
        /// <param name="payload">The payload.</param>
        /// <param name="index">The index.</param>
        public MiWiRREPEntry(Byte[] payload, int index)
        {
            // Each entry is 13 bytes from index: destination PANID (0-1), destination
            // short-address high byte (2), next-hop PANID (3-4), next-hop high byte (5), long CRC
            // (6-7), path cost (8-9), hops (10), age (11), status (12). The payload must hold at
            // least index + 13 bytes.
            Destination = new MiWiAddressStruct(BitConverter.ToUInt16(payload, index), (ushort)(payload[index + 2] * 256), ulong.MaxValue);
            // The single address byte becomes the high byte of the short address with a zero low
            // byte, so 0x12 gives 0x1200. The long address is set to ulong.MaxValue, so equality
            // on these addresses uses short address and PANID only.
            NextHop = new MiWiAddressStruct(BitConverter.ToUInt16(payload, index + 3), (ushort)(payload[index + 5] * 256), ulong.MaxValue);
            LongCRC = BitConverter.ToUInt16(payload, index + 6);
            PathCost = BitConverter.ToUInt16(payload, index + 8);
            // Hops and Age each come from one byte, so both range from 0 to 255.
            Hops = payload[index + 10];
            Age = payload[index + 11];
            Status = new RREPStatusBits(payload[index + 12]);
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
        public override String ToString()
        {
            StringBuilder routeDesc = new StringBuilder();
            routeDesc.Append("Dest: " + Destination.ToShortString());
            routeDesc.Append(" Via: " + NextHop.ToShortString());
            routeDesc.Append(" CRC: " + LongCRC.ToString("X4"));
            // Only the low byte of the cost is shown, zero-padded to three digits, so 0x0105
            // prints "005".
            routeDesc.Append(" -Cost: " + (PathCost & 0xFF).ToString("000"));
            routeDesc.Append(" - H: " + Hops);
            routeDesc.Append(" S: " + Age + " - ");
            routeDesc.Append(Status);
            return routeDesc.ToString();
        }
    }
}
