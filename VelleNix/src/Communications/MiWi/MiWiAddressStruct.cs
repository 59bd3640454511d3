using System;
using System.Collections.Generic;
using System.Globalization;

namespace VelleNix.Communications.MiWi
{
    /// <summary>
    /// Struct to manage various MiWi addresses
    /// </summary>
    /// <remarks>
    /// <para>Last Update Date: 1/29/13</para>
    /// <para>MiWi has 3 types of addresses which are 16 bit short, 64 bit long, and 16 bit PAN ID addresses. A
    /// node can have either a 16 bit short address or a 64 bit long address as a unique identifier.
    /// </para>
    /// </remarks>
    internal struct MiWiAddressStruct : IFormattable, IComparable, IComparable<MiWiAddressStruct>
    {
        /// <summary>
        /// The fields are set only through the private setters, and those are called only from the
        /// constructors, so a value does not change after it is built.
        /// </summary>
        private ushort _mPANID;
        private ushort _mShortAddress;
        private ulong _mLongAddress;

        /// <summary>
        /// Initializes a new instance of the <see cref="MiWiAddressStruct" /> struct.
        /// </summary>
        /// <param name="PANID">The PANID.</param>
        /// <param name="shortAddress">The short address.</param>
        public MiWiAddressStruct(ushort PANID, ushort shortAddress)
            : this(PANID, shortAddress, 0)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MiWiAddressStruct" /> struct.
        /// </summary>
        /// <param name="PANID">The PANID.</param>
        /// <param name="shortAddress">The short address.</param>
        /// <param name="longAddress">The long address.</param>
        public MiWiAddressStruct(ushort PANID, ushort shortAddress, ulong longAddress)
            : this()
        {
            PANID_(PANID);
            ShortAddress_(shortAddress);
            LongAddress_(longAddress);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MiWiAddressStruct" /> struct.
        /// </summary>
        /// <param name="payload">The payload.</param>
        /// <param name="offset">The offset.</param>
        public MiWiAddressStruct(byte[] payload, int offset)
            : this(payload, offset, false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MiWiAddressStruct" /> struct.
        /// </summary>
        /// <param name="payload">The payload.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="isCBackward">Whether the long address comes last in the payload.</param>
        public MiWiAddressStruct(byte[] payload, int offset, bool isCBackward)
            : this()
        {
            // There are two payload layouts. By default the 8-byte long address comes first, then
            // PANID and short address (12 bytes). With isCBackward, PANID and short address come
            // first and the long address starts at offset + 5 (13 bytes). Both are read with
            // BitConverter, so byte order is the host's.
            if (isCBackward)
                AssignValuesLongLast(payload, offset);
            else
                AssignValues(payload, offset);
        }

        /// <summary>
        /// The PAN ID of the MiWi network
        /// </summary>
        /// <value>The PANID.</value>
        public ushort PANID { get { return _mPANID; } }

        private void PANID_(ushort targetValue)
        {
            _mPANID = targetValue;
        }

        /// <summary>
        /// The unique address of the node in MiWi network
        /// </summary>
        /// <value>The short address.</value>
        public ushort ShortAddress { get { return _mShortAddress; } }

        private void ShortAddress_(ushort targetValue)
        {
            _mShortAddress = targetValue;
        }

        /// <summary>
        /// The unique address of a node in MiWi network. Fallback address when short address has not assigned
        /// </summary>
        /// <value>The long address.</value>
        public ulong LongAddress { get { return _mLongAddress; } }

        private void LongAddress_(ulong targetValue)
        {
            _mLongAddress = targetValue;
        }

        /// <summary>
        /// All the addresses combined to bytes
        /// </summary>
        /// <value>The bytes.</value>
        public byte[] Bytes
        {
            // The result is twelve bytes: long address (8), PANID (2), short address (2). This is
            // the order AssignValues reads, so passing this array with offset 0 and isCBackward
            // false gives back the same three values.
            get
            {
                var list = new List<byte>();
                list.AddRange(LongAddressBytes);
                list.AddRange(PANIDBytes);
                list.AddRange(ShortAddressBytes);

                return list.ToArray();
            }
        }

        /// <summary>
        /// 'long' address only
        /// </summary>
        /// <value>The long address bytes.</value>
        public byte[] LongAddressBytes { get { return BitConverter.GetBytes(LongAddress); } }

        /// <summary>
        /// 'short' address only
        /// </summary>
        /// <value>The short address bytes.</value>
        public byte[] ShortAddressBytes { get { return BitConverter.GetBytes(ShortAddress); } }

        /// <summary>
        /// PANID only
        /// </summary>
        /// <value>The PANID bytes.</value>
        public byte[] PANIDBytes { get { return BitConverter.GetBytes(PANID); } }

        private bool LongIsAvailable()
        {
            // ulong.MaxValue marks "no long address". When it is present, equality falls back to
            // short address and PANID only.
            return LongAddress != ulong.MaxValue;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is coordinator.
        /// </summary>
        /// <value><c>true</c> if this instance is coordinator; otherwise, <c>false</c>.</value>
        public bool isCoordinator
        {
            // Only the low byte of the short address is tested: 0x0100 and 0x3400 are
            // coordinators, 0x0105 is not.
            get { return (ShortAddress & 0x0FF) == 0; }
        }

        #region RECONSTRUCTION

        private void AssignValues(byte[] payload, int offset)
        {
            // The fields sit at offsets 0, 8 and 10. The payload must hold at least offset + 12
            // bytes, or BitConverter throws.
            LongAddress_(BitConverter.ToUInt64(payload, offset));
            PANID_(BitConverter.ToUInt16(payload, offset + 8));
            ShortAddress_(BitConverter.ToUInt16(payload, offset + 10));
        }

        private void AssignValuesLongLast(byte[] payload, int offset)
        {
            // The byte at offset + 4 is skipped, and the long address spans offset + 5 through
            // offset + 12.
            PANID_(BitConverter.ToUInt16(payload, offset));
            ShortAddress_(BitConverter.ToUInt16(payload, offset + 2));
            LongAddress_(BitConverter.ToUInt64(payload, offset + 5));
        }
        #endregion

        #region PARSING
        /// <summary>
        /// Parse a string in the form of "ShortAddress (PANID)" and return a new MiWiAddressStruct
        /// </summary>
        /// <param name="LoggingAddresses">The data.</param>
        /// <returns>MiWiAddressStruct.</returns>
        public static MiWiAddressStruct Parse(String LoggingAddresses)
        {
            // The input must be hex short address, one space, then hex PANID in parentheses. For
            // example, "1A00 (BEEF)" gives short 0x1A00 and PANID 0xBEEF. A missing second token
            // throws IndexOutOfRangeException, bad hex throws FormatException, and null throws
            // NullReferenceException. The long address is set to ulong.MaxValue (none).
            String[] Tokens = LoggingAddresses.Split(' ');
            ushort ShortAddress = ushort.Parse(Tokens[0], NumberStyles.HexNumber);
            return new MiWiAddressStruct(ushort.Parse(Tokens[1].TrimStart('(').TrimEnd(')'), NumberStyles.HexNumber), ShortAddress, ulong.MaxValue);
        }
        #endregion

        #region EQUALITY

        /// <summary>
        /// Determines whether the specified <see cref="MiWiAddressStruct" /> is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="MiWiAddressStruct" /> to compare with this instance.</param>
        /// <returns><c>true</c> if the specified <see cref="MiWiAddressStruct" /> is equal to this instance; otherwise, <c>false</c>.</returns>
        public override bool Equals(Object obj)
        {
            if (!(obj is MiWiAddressStruct)) return false;
            return (this == (MiWiAddressStruct)obj);
        }

        /// <summary>
        /// Compute a unique hash code for this instance for use as a dictionary key
        /// </summary>
        /// <returns>Integer hash value</returns>
        public override Int32 GetHashCode()
        {
            return ((Int32)PANID << 16) | ShortAddress;
        }

        /// <summary>
        /// Return whether two MiWiAddressStruct are equal by comparing the short and PAN ID addresses,
        /// and also the long addresses when both of them are set
        /// </summary>
        /// <param name="A">One of the MiWiAddressStructs</param>
        /// <param name="B">The other</param>
        /// <returns>True if they indicate the same node in a PAN.</returns>
        public static Boolean operator ==(MiWiAddressStruct A, MiWiAddressStruct B)
        {
            // The long addresses decide the result only when both sides have one. If either is
            // ulong.MaxValue, a matching short address and PANID is enough.
            if (!A.LongIsAvailable() || !B.LongIsAvailable() || A.LongAddress == B.LongAddress)
            {
                if ((A.ShortAddress == B.ShortAddress) && (A.PANID == B.PANID))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Return whether two MiWiAddressStruct are not equal
        /// </summary>
        /// <param name="A">One of the MiWiAddressStructs</param>
        /// <param name="B">The other</param>
        /// <returns>True if they indicate different nodes in a PAN.</returns>
        public static Boolean operator !=(MiWiAddressStruct A, MiWiAddressStruct B)
        {
            return !(A == B);
        }

        /// <summary>
        /// Compares just the short addresses and panid addresses of the node.
        /// </summary>
        /// <param name="other">The other.</param>
        /// <returns><c>true</c> if the short and PAN ID addresses match; otherwise, <c>false</c>.</returns>
        public Boolean ShortsEqual(MiWiAddressStruct other)
        {
            if (this.ShortAddress != other.ShortAddress) return false;
            if (this.PANID == other.PANID) return true;
            return false;
        }

        /// <summary>
        /// Determines whether the high byte of the short address and the PAN ID match those of the other address.
        /// </summary>
        /// <param name="other">The other.</param>
        /// <returns><c>true</c> if both belong to the same node; otherwise, <c>false</c>.</returns>
        public Boolean NodesEqual(MiWiAddressStruct other)
        {
            // Only the high byte of the short address is compared, so 0x1203 and 0x12FF in the
            // same PAN count as the same node.
            if ((this.ShortAddress & 0xFF00) != (other.ShortAddress & 0xFF00)) return false;
            if (this.PANID == other.PANID) return true;
            return false;
        }

        /// <summary>
        /// Determines whether the long addresses are equal.
        /// </summary>
        /// <param name="other">The other.</param>
        /// <returns><c>true</c> if the long addresses match; otherwise, <c>false</c>.</returns>
        public Boolean LongsEqual(MiWiAddressStruct other)
        {
            return this.LongAddress == other.LongAddress;
        }
        #endregion

        #region TOSTRING
        /// <summary>
        /// Create and return a string expression of this address
        /// </summary>
        /// <returns>expression as string</returns>
        public override string ToString()
        {
            return this.ToString("F");
        }

        /// <summary>
        /// Create and return a string expression of the short address with PAN ID enclosed in parentheses
        /// </summary>
        /// <returns>expression as string</returns>
        public string ToShortString()
        {
            return string.Format("{0:X4} ({1:X4})", ShortAddress, PANID);
        }

        /// <summary>
        /// Create and return a string expression of the long address as a hex value
        /// </summary>
        /// <returns>expression as string</returns>
        public string ToLongString()
        {
            return string.Format("{0:X16}", LongAddress);
        }

        /// <summary>
        /// Create and return a string expression of the cropped long address as a hex value
        /// </summary>
        /// <returns>expression as string</returns>
        public string ToCroppedLongString()
        {
            // Only the low 16 bits are kept: 0x0004A30000001234 gives "..1234".
            return string.Format("..{0:X4}", (LongAddress & 0xFFFF));
        }

        /// <summary>
        /// Create and return a string expression of this address in the given format
        /// </summary>
        /// <param name="format">"F" for both addresses with the long first, "S" short only, "L" long only, or "C" cropped long</param>
        /// <returns>expression as string</returns>
        public string ToString(string format)
        {
            return ToString(format, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Create and return a string expression of this address in the given format
        /// </summary>
        /// <param name="format">"F" for both addresses with the long first, "S" short only, "L" long only, or "C" cropped long</param>
        /// <param name="provider">IFormatProvider</param>
        /// <returns>expression as string</returns>
        public string ToString(string format, IFormatProvider provider)
        {
            // A null or empty format, and any letter not listed below, all produce the full "F"
            // form. The letter match ignores case.
            if (String.IsNullOrEmpty(format)) format = "F";

            if (provider == null)
                provider = CultureInfo.CurrentCulture;

            switch (format.ToUpperInvariant())
            {
                case ("S"): /* short + panid */ return ToShortString();
                case ("L"): /* long */ return ToLongString();
                case ("C"): /* long (cropped)*/ return ToCroppedLongString();
                // Example output: "0004A30000001234;1A00 (BEEF)".
                default: /* long + short + panid */ return ToLongString() + ";" + ToShortString();
            }
        }
        #endregion

        #region ICOMPARABLE

        /// <summary>
        /// Compares the current instance with another object of the same type and returns an integer that indicates
        /// whether the current instance precedes, follows, or occurs in the same position in the sort order as the
        /// other object.
        /// </summary>
        /// <param name="obj">An object to compare with this instance.</param>
        /// <returns>
        /// A 32-bit signed integer that indicates the relative order of the objects being compared. The return value has these
        /// meanings: 
        ///   Value Meaning 
        ///   Less than zero This instance is less than <paramref name="obj" />. 
        ///   Zero This instance is equal to <paramref name="obj" />, or <paramref name="obj" /> is not a MiWiAddressStruct. 
        ///   Greater than zero This instance is greater than <paramref name="obj" />.</returns>
        public Int32 CompareTo(object obj)
        {
            // Ordering follows the "F" string, so the long address decides first and short address
            // and PANID only break ties. An argument that is not a MiWiAddressStruct, including
            // null, compares as equal instead of throwing.
            if (!(obj is MiWiAddressStruct)) return 0;
            return this.ToString().CompareTo(((MiWiAddressStruct)obj).ToString());
        }

        /// <summary>
        /// Compares the current instance with another object of the same type and returns an integer that indicates
        /// whether the current instance precedes, follows, or occurs in the same position in the sort order as the
        /// other object.
        /// </summary>
        /// <param name="other">An object to compare with this instance.</param>
        /// <returns>
        /// A 32-bit signed integer that indicates the relative order of the objects being compared. The return value has these meanings:Value
        ///  Meaning Less than zero This instance precedes <paramref name="other" /> in the sort order.  Zero This instance occurs 
        /// in the same position in the sort order as <paramref name="other" />. Greater than zero This instance follows 
        /// <paramref name="other" /> in the sort order.
        /// </returns>
        public Int32 CompareTo(MiWiAddressStruct other)
        {
            // This uses the same ordering as the object overload: a comparison of the full "F"
            // strings.
            return this.ToString().CompareTo(other.ToString());
        }
        #endregion
    }
}
