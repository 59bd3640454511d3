/*
 * Holds a MiWi node address made of a PAN ID, a 16-bit short address and a 64-bit long address,
 * and converts it to and from bytes and text. Values are read from a buffer in one of two layouts,
 * and Bytes writes the long-first layout back out. Equality and comparison treat a long address of
 * all ones as absent and otherwise check it along with the short fields. Text output comes in four
 * forms picked by a one-letter format code.
 */
namespace VelleNix.Communications.MiWi
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    internal struct MiWiAddressStruct : IFormattable, IComparable, IComparable<MiWiAddressStruct>
    {
        ushort _panid;
        ushort _shortAddress;
        ulong _longAddress;

        #region Initialization

        public MiWiAddressStruct(ushort panid, ushort shortSddress, ulong longAddress)
        {
            _panid = panid;

            _shortAddress = shortSddress;

            _longAddress = longAddress;
        }


        /// <summary>
        /// When longLast is false the long address is read at offset, the PAN ID at offset+8 and
        /// the short address at offset+10. When true the PAN ID is at offset, the short address at
        /// offset+2 and the long address at offset+5 through offset+12, so the byte at offset+4 is
        /// not read. BitConverter throws if data is too short for the chosen layout.
        /// </summary>
        public MiWiAddressStruct(byte[] data, int offset, bool longLast) : this()
        {
            if (longLast)
                AssignValuesLongLast(data, offset);
            else
                AssignValues(data, offset);
        }

        #endregion

        #region Properties

        public ushort PANID
        {
            get { return _panid; }
            private set { _panid = value; }
        }

        public ushort ShortAddress
        {
            get { return _shortAddress; }
            private set { _shortAddress = value; }
        }

        public ulong LongAddress
        {
            get { return _longAddress; }
            private set { _longAddress = value; }
        }

        public byte[] Bytes
        {
            get
            {
                // Gives 12 bytes in the same order AssignValues reads, 8 long, 2 PAN ID, 2 short,
                // all in BitConverter's machine byte order, so new MiWiAddressStruct(Bytes, 0,
                // false) yields equal fields.
                List<byte> b = new List<byte>();
                b.AddRange(LongAddressBytes);
                b.AddRange(PANIDBytes);
                b.AddRange(ShortAddressBytes);

                return b.ToArray();
            }
        }

        public byte[] LongAddressBytes
        {
            get
            {
                return BitConverter.GetBytes(LongAddress);
            }
        }

        public byte[] ShortAddressBytes
        {
            get
            {
                return BitConverter.GetBytes(ShortAddress);
            }
        }

        public byte[] PANIDBytes
        {
            get
            {
                return BitConverter.GetBytes(PANID);
            }
        }

        /// <summary>
        /// Any long address other than all ones counts as extended.
        /// </summary>
        bool isExtended
        {
            get
            {
                // A long address of 0, as the three-argument constructor is often given, also
                // counts as extended.
                return LongAddress != ulong.MaxValue;
            }
        }


        /// <summary>
        /// The mask keeps only the low byte, so a short address of 0x0300 gives true and 0x0301
        /// gives false.
        /// </summary>
        public bool isCoordinator
        {
            get
            {
                //// Coordinators have least significant byte = 0.
                return (ShortAddress & 0xff) == 0;
            }
        }

        #endregion

        #region Methods
        void AssignValues(byte[] data, int offset)
        {
            LongAddress = BitConverter.ToUInt64(data, offset);
            PANID = BitConverter.ToUInt16(data, offset + 8);
            ShortAddress = BitConverter.ToUInt16(data, offset + 10);
        }

        void AssignValuesLongLast(byte[] data, int offset)
        {
            PANID = BitConverter.ToUInt16(data, offset);
            ShortAddress = BitConverter.ToUInt16(data, offset + 2);
            LongAddress = BitConverter.ToUInt64(data, offset + 5);
        }

        /// <summary>
        /// Splits on single spaces, parses the first token as hex into panid and the second, with
        /// parentheses trimmed from both ends, as hex into shortAddress; the long address is 0.
        /// Fewer than two tokens or non-hex text makes the parse calls throw.
        /// </summary>
        public static MiWiAddressStruct Parse(string str)
        {
            string[] s = str.Split(' ');
            ushort panid = ushort.Parse(s[0], NumberStyles.HexNumber);

            ushort shortAddress;

            MiWiAddressStruct ret = new MiWiAddressStruct(shortAddress = ushort.Parse(s[1].TrimStart('(').TrimEnd(')'), NumberStyles.HexNumber), panid, 0);

            return ret;
        }



        public override bool Equals(object obj)
        {
            if (!(obj is MiWiAddressStruct))
                return false;

            // Non-MiWiAddressStruct objects, including null, are unequal; everything else uses the
            // == rules.
            return this == (MiWiAddressStruct)obj;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Example: left long 0x1, right long 0x2, same short and PAN gives false; change right's
        /// long to all ones and it gives true.
        /// </summary>
        public static bool operator ==(MiWiAddressStruct left, MiWiAddressStruct right)
        {
            // When both operands have extended long addresses, those must match as well. Otherwise
            // the result depends only on the short address and the PAN ID.
            if ((!left.isExtended || !right.isExtended) || (left.LongAddress == right.LongAddress))
                if (left.ShortAddress == right.ShortAddress && left.PANID == right.PANID)
                    return true;
            return false;
        }

        public static bool operator !=(MiWiAddressStruct left, MiWiAddressStruct right)
        {
            return !(left == right);
        }

        /// <summary>
        /// Unlike ==, the long addresses are ignored here even when both are extended.
        /// </summary>
        public bool ShortsEqual(MiWiAddressStruct address)
        {
            if (ShortAddress == address.ShortAddress)
                return PANID == address.PANID;

            return false;
        }

        /// <summary>
        /// For mesh bridge routers, the top byte of the short address is the node ID
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        public bool NodesEqual(MiWiAddressStruct address)
        {
            // Only the high byte of each short address is compared, so 0x0102 and 0x0105 match
            // when the PAN IDs are equal, while 0x0102 and 0x0202 do not.
            if ((ShortAddress & 0xff00) == (address.ShortAddress & 0xff00))
                return PANID == address.PANID;
            
            return false;
        }

        public bool LongsEqual(MiWiAddressStruct address)
        {
            return LongAddress == address.LongAddress;
        }

        public override string ToString()
        {
            return ToString("L");
        }

        public string ToShortString()
        {
            return String.Format("{0:X4} ({1:X4})", ShortAddress, PANID);
        }

        public string ToLongString()
        {
            return String.Format("{0:X16}", LongAddress);
        }

        public string ToCroppedLongString()
        {
            // Keeps the low 16 bits, so a long address of 0x0011223344556677 prints as 6677.
            return String.Format("{0:X4}", LongAddress & 0xFFFF);
        }

        public string ToString(string format)
        {
            return ToString(format, CultureInfo.CurrentCulture);
        }

        public string ToString(string format, IFormatProvider provider)
        {
            // Null or empty format falls back to the full "L" form.
            if (string.IsNullOrEmpty(format))
            {
                format = "L";
            }

            if (provider == null)
            {
                provider = CultureInfo.CurrentCulture;
            }

            // Codes are case-insensitive; any unknown code also gives the "L" form of 16 hex
            // digits, a space, then the short address with the PAN ID in parentheses.
            switch (format.ToUpperInvariant())
            {
                case "S":
                    return ToShortString();

                case "W":
                    return ToLongString();

                case "X":
                    return ToCroppedLongString(); // LSB only

                case "L":
                default:
                    return ToLongString() + " " + ToShortString();
            }
        }

        /// <summary>
        /// Any other object, including null, compares as 0, the same as an equal address.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (!(obj is MiWiAddressStruct))
                return 0;

            // Ordering follows the "L" text, so the long address decides first, then the short
            // address, then the PAN ID.
            return ToString().CompareTo(((MiWiAddressStruct)obj).ToString());
        }

        public int CompareTo(MiWiAddressStruct other)
        {
            return ToString().CompareTo(other.ToString());
        }

        #endregion
    }
}
