/*
 * Decodes one 13-byte route reply entry from a buffer into two addresses, a CRC, a path cost, hop
 * and age counts and a packed status byte, and prints it as one line. The status byte is split
 * into a 3-bit route failure count and five flags.
 */
namespace VelleNix.Communications.MiWi
{
    using System;
    using MTCommon.Extensions;
    using System.Text;

    /// <summary>
    /// Message Structure representing a single RREP
    /// </summary>
    class MiWiRREPEntry
    {
        public struct RREPStatusBits
        {
            public RREPStatusBits(byte value) : this()
            {
                // The low three bits give a count of 0 to 7; for a status byte of 0x1A this is 2.
                RouteFailures = value & 0x07;
                // The flags come from BitTest on positions 3 through 7.
                InUse = value.BitTest(3);
                Resolved = value.BitTest(4);
                Blocked = value.BitTest(5);
                WHOIS = value.BitTest(6);
                WHOISResolved = value.BitTest(7);
            }

            public int RouteFailures { get; private set; }
            public bool InUse { get; private set; }
            public bool Resolved { get; private set; }
            public bool Blocked { get; private set; }
            public bool WHOIS { get; private set; }
            public bool WHOISResolved { get; private set; }

            public override string ToString()
            {
                // Resolved is not printed; the other flags add their word only when set.
                return string.Empty +
                    "Route failures: " + RouteFailures + "  " +
                    (InUse ? "in use  " : string.Empty) +
                    (Blocked ? "not-ack'd  " : string.Empty) +
                    (WHOIS ? "whois  " : string.Empty) +
                    (WHOISResolved ? "whois'd" : string.Empty);
            }
        }

        /// <summary>
        /// Reads b[i] through b[i+12], so b needs at least i+13 bytes or BitConverter or indexing
        /// throws.
        /// </summary>
        public MiWiRREPEntry(byte[] b, int i)
        {
            // The two-byte value goes into the PAN ID and the single byte becomes the high byte of
            // the short address, so b[i+2] = 0x05 gives short address 0x0500; the low byte is
            // therefore 0 and isCoordinator is true. The long address is 0.
            Destination = new MiWiAddressStruct(BitConverter.ToUInt16(b, i), (ushort)(b[i + 2] << 8), 0);
            NextHop = new MiWiAddressStruct(BitConverter.ToUInt16(b, i + 3), (ushort)(b[i + 5] << 8), 0);
            LongCRC = BitConverter.ToUInt16(b, i + 6);
            PathCost = BitConverter.ToUInt16(b, i + 8);
            Hops = b[i + 10];
            Age = b[i + 11];
            Status = new RREPStatusBits(b[i + 12]);
        }

        #region Properties

        internal MiWiAddressStruct Destination { get; private set; }
        internal MiWiAddressStruct NextHop { get; private set; }
        public UInt16 LongCRC { get; private set; }
        public UInt16 PathCost { get; private set; }
        public int Hops { get; private set; }
        public int Age { get; private set; }
        public RREPStatusBits Status { get; private set; }

        #endregion

        #region overridden Methods

        public override string ToString()
        {
            StringBuilder output = new StringBuilder();
            output.Append("Destination: " + Destination.ToShortString());
            output.Append(" Next-Hop: " + NextHop.ToShortString());
            output.Append(" LCRC: " + LongCRC.ToString("X4"));
            // Only the low byte of the cost is shown, padded to two digits: 0x0123 prints as 35
            // and 5 as 05.
            output.Append(" Cost: " + (PathCost & 0xff).ToString("d2"));
            output.Append(" Hops: " + Hops.ToString());
            output.Append(" Age: " + Age.ToString() + "  ");
            output.Append(Status.ToString());

            return output.ToString();
        }

        #endregion
    }
}
