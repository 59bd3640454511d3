/*
 * Holds an unsigned address of Length bytes stored in the parent's configuration bytes at
 * Location, and converts between those bytes and Value in the configured endianness. Setting Value
 * encodes it into the parent through TranslateToBytes and raises a change notification.
 * TranslateToParameter decodes bytes and assigns Value. A three-byte field inside a 64-byte
 * configuration is split, with one byte at index 59 and two bytes at Location.
 */
using MTCommon;
using MTCommon.Extensions;
using System;

namespace VelleNix.Configuration
{
    internal class AddressConfigParameter : ConfigurationParameter
    {
        internal AddressConfigParameter(int offSet, int paramLength, Endianness endian)
            : base("Address", offSet, paramLength)
        {
            Value = 0;
            _UpdateOn = VelleNix.Configuration.UpdateOn.Never;
            Endian = endian;
        }

        #region Data Members

        private UInt32 _value;
        protected Endianness Endian;

        #endregion

        #region Properties
        public UInt32 Value
        {
            get { return _value; }
            internal set
            {
                if (value == _value) return;

                _value = value;

                TranslateToBytes();

                OnPropertyChanged("Value");
            }
        }
        #endregion
        #region override Functions
        /// <summary>
        /// For the split layout, the two incoming bytes move up one slot and byte 59 of the
        /// configuration fills slot 0. The result is copied into four bytes and read in
        /// BitConverter order. For example, big-endian {01,02,03} is reversed to {03,02,01}, which
        /// gives 0x010203 on a little-endian host.
        /// </summary>
        protected override void TranslateToParameter(byte[] data)
        {
            if (this.Length == 3 && this.Parent != null && this.Parent.ConfigurationBytes.Length == 64)
            {
                data[2] = data[1];
                data[1] = data[0];
                data[0] = this.Parent.ConfigurationBytes[59];
            }

            if (Endian == Endianness.BigEndian) Array.Reverse(data);

            byte[] bytes = new byte[4];
            data.CopyTo(bytes, 0);

            Value = BitConverter.ToUInt32(bytes, 0);
        }

        protected override void TranslateToBytes()
        {
            UInt32 val = Value;
            if (val < uint.MinValue) val = uint.MinValue;

            byte[] fulldata = BitConverter.GetBytes(val);
            byte[] newdata = new byte[Length];
            byte[] data = newdata;
            // Keeps only the low Length bytes of the four-byte value. Reversing then gives
            // big-endian order when that is configured.
            Array.Copy(fulldata, data, Length);
            if (Endian == Endianness.BigEndian) Array.Reverse(data);
            
            // Mirrors TranslateToParameter: data[0] goes to byte 59, and data[1] and data[2] go to
            // Location and Location+1.
            if (this.Length == 3 && this.Parent != null && this.Parent.ConfigurationBytes.Length == 64)
            {
                this.Parent.ConfigurationBytes[59] = data[0];
                this.Parent.ConfigurationBytes[Location] = data[1];
                this.Parent.ConfigurationBytes[Location + 1] = data[2];
            }
            else
            {
                Array.Copy(data, 0, Parent.ConfigurationBytes, Location, Length);
            }
        }

        public override string ToString()
        {
            // X6 pads the address to at least six hex digits.
            return Description + ": " + Value.ToString("X6") + " <- ";
        }
        internal override ConfigurationParameter Clone()
        {
            AddressConfigParameter clone = new AddressConfigParameter(this.Location, this.Length, this.Endian);
            clone.Update(this.GetConfigClone());
            return clone;
        }

        #endregion
    }
}
