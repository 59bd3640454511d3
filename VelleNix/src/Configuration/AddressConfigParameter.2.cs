/*
 * Encodes an address of up to four bytes stored at a given location in the parent's configuration
 * bytes, in either byte order. Setting Value writes the encoded bytes straight into
 * Parent.ConfigurationBytes, and decoding sets Value, so a read also rewrites those bytes. A
 * three-byte address in a 64-byte configuration is split: its first byte, after ordering, lives at
 * index 59 and the other two at Location and Location+1.
 */
using System;
using VelleNix;
using MTCommon;

namespace VelleNix.Configuration
{
    internal class AddressConfigParameter : ConfigurationParameter
    {
        private UInt32 _value;

        protected Endianness Endian;

        internal AddressConfigParameter(int location, int length, Endianness endian)
            : base("Address", location, length)
        {
            // _value already starts at 0, so this assignment returns early and nothing is encoded
            // here.
            Value = 0;
            _UpdateOn = VelleNix.Configuration.UpdateOn.Never;
            Endian = endian;
        }

        #region Public Members

        /// <summary>
        /// Gets the value in the parameter.
        /// </summary>
        public UInt32 Value
        {
            get { return _value; }
            internal set
            {
                if (value == _value)
                {
                    return;
                }
                _value = value;
                TranslateToBytes();
                OnPropertyChanged("Value");
            }
        }

        #endregion

        #region Protected Members

        protected override void TranslateToParameter(byte[] bytes)
        {
            // For zeroconf
            if (Length == 3 && Parent != null && Parent.ConfigurationBytes.Length == 64)
            {
                // Example: bytes {0x12, 0x34, ...} with byte 59 = 0xAB become {0xAB, 0x12, 0x34};
                // big-endian reversal gives {0x34, 0x12, 0xAB}, read as 0xAB1234.
                bytes[2] = bytes[1];
                bytes[1] = bytes[0];
                bytes[0] = Parent.ConfigurationBytes[59];
            }

            if (Endian == Endianness.BigEndian)
            {
                Array.Reverse(bytes);
            }

            byte[] newbytes = new byte[4];
            // Pads to four bytes so BitConverter.ToUInt32 can read values shorter than four bytes;
            // a bytes array longer than four throws here.
            bytes.CopyTo(newbytes, 0);

            Value = BitConverter.ToUInt32(newbytes, 0);
        }

        protected override void TranslateToBytes()
        {
            byte[] newbytes;
            UInt32 temp_value = Value;
            if (temp_value < 0)
                temp_value = 0;

            byte[] valueArray = BitConverter.GetBytes(temp_value);
            byte[] bytes = new byte[this.Length];
            // Keeps only the low-order Length bytes in BitConverter's host order, dropping the
            // higher bytes of Value.
            Array.Copy(valueArray, bytes, this.Length);

            if (Endian == Endianness.BigEndian)
            {
                newbytes = bytes;
                Array.Reverse(newbytes);
            }
            else
            {
                newbytes = bytes;
            }

            // For ZeroConf
            if (Length == 3 && Parent != null && Parent.ConfigurationBytes.Length == 64)
            {
                // Mirrors the decode split: 0xAB1234 big-endian puts 0xAB at index 59, 0x12 at
                // Location and 0x34 at Location+1.
                Parent.ConfigurationBytes[59] = newbytes[0];
                Parent.ConfigurationBytes[Location] = newbytes[1];
                Parent.ConfigurationBytes[Location + 1] = newbytes[2];
            }
            else
            {
                Array.Copy(newbytes, 0, Parent.ConfigurationBytes, Location, this.Length);
            }
        }

        #endregion

        public override string ToString()
        {
            return this.Description + "_(0x" +
                this.Value.ToString("X") + ")";
        }

        internal override ConfigurationParameter Clone()
        {
            AddressConfigParameter copy = new AddressConfigParameter(Location, Length, this.Endian);

            copy.Update(GetConfigClone());
            return copy;
        }
    }

}
