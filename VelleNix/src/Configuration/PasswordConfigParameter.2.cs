/*
 * Stores a four-byte password parameter as a byte array plus a uint hash. SetPassword
 * CRC32-checksums the string, reverses the bytes and writes them to Value and the configuration
 * bytes. Test recomputes the same hash without touching any state and compares it with the stored
 * one. Bytes read from a device go the other way through TranslateToParameter, which sets Value
 * and Hash directly.
 */
using MTCommon.Extensions;
using System;
using System.Linq;
using MTCommon;

namespace VelleNix.Configuration
{
    /// <summary>
    /// Class that represents a Password Configuration Parameter.
    /// Parameter is not visible externally.
    /// </summary>
    public class PasswordConfigParameter : ConfigurationParameter
    {
        internal  PasswordConfigParameter(int pos, Endianness endian)
         : base("DefaultDeviceName",pos,4)
        {
            AssociatedCommand = COMCommand.WritePassword;
            Endian = endian;

        }

        internal bool IsSet 
        {
            // A password of all zero bytes, which is what a null or empty password produces,
            // counts as not set.
            get  { return Value.Any(b => b != 0x00); }
        }
       
        public Endianness Endian
        {
            get;
            private set;
        }

        //Password compiled into uint.  
        public uint Hash
        {
            get;
            private set;
        }
       
        public void SetPassword(string password)
        {
            this.Hash = TranslatePasswordToBytes(password, true);
        }

        public byte[] Value
        {
            get;
            private set;
        }

        private uint TranslatePasswordToBytes(string inPassword, bool ShouldUpdateConfiguration)
        {
            // Password will be set to 0x00000000 if not set
            byte[] bytePassword = new byte[this.Length];
            
            // A null or empty password leaves the four zero bytes, so the hash is 0 and IsSet is
            // false.
            if (!string.IsNullOrEmpty(inPassword))
            {
                //CRC the password 
                bytePassword = inPassword.ToBytes();
                CRCGenerator Generator = new CRCGenerator(CRCGenerator.CRCType.CRC32);
                bytePassword = Generator.Generate(bytePassword);
            }

            //Invert bytes.  
            Array.Reverse(bytePassword);
            
            // Test passes false, so checking a candidate password never overwrites the stored one.
            if (ShouldUpdateConfiguration)
            {
                this.Value = bytePassword;
                this.TranslateToBytes();
            }

            // Reads the first four bytes in the machine's byte order, matching how
            // TranslateToParameter builds Hash from device bytes.
            return BitConverter.ToUInt32(bytePassword, 0);
        }

        internal override ConfigurationParameter Clone()
        {
            var clone = new PasswordConfigParameter(this.Location, this.Endian);
            clone.Update(this.GetConfigClone());
            return clone;
        }

        protected override void TranslateToBytes()
        {
            this.ConfigBytes = this.Value;
        }

        protected override void TranslateToParameter(byte[] newConfiguration)
        {
            Value = newConfiguration;
            Hash = BitConverter.ToUInt32(newConfiguration, 0);
        }

        public bool Test(string TestString)
        {
            return Hash == TranslatePasswordToBytes(TestString, false);
        }

        public override string ToString()
        {
            return (Description + ": " + (IsSet ? "Set" : "Not set") + " (Password)");
        }
    }
}
