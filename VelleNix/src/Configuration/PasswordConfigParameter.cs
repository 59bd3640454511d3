/*
 * Holds a device password as a 32-bit hash. SetPassword runs the text through CRC32, reverses the
 * bytes, and stores them both as Value and as the configuration bytes. TranslateToParameter
 * instead takes a hash read back from configuration. Test hashes a candidate the same way without
 * storing it and compares the result against Hash, so checking a password never alters the stored
 * one.
 */
using VelleNix.Configuration.Detail;
using MTCommon;
using MTCommon.Extensions;
using System;
using System.Linq;

namespace VelleNix.Configuration
{
    public class PasswordConfigParameter : ConfigurationParameter
    {
        private Endianness _endian;
        private uint _hash;
        private byte[] _value;

        internal PasswordConfigParameter(int location, Endianness endian) : base(Strings.Hash, location, 4)
        {
            AssociatedCommand = COMCommand.WritePassword;
            Endian = endian;
        }

        /// <summary>
        /// True when any byte of Value is nonzero; a null or empty password leaves every byte zero,
        /// so it reads as unset.
        /// </summary>
        internal bool IsSet => Value.Any(b => b != 0);

        public Endianness Endian { get => _endian; private set => _endian = value; }

        public uint Hash { get => _hash; private set => _hash = value; }

        public void SetPassword(string password)
        {
            Hash = TranslatePasswordToBytes(password);
        }

        public byte[] Value
        {
            get => _value;
            private set => _value = value;
        }

        /// <summary>
        /// With output false only the hash is computed and Value and ConfigBytes stay untouched,
        /// which is what lets Test check a candidate without overwriting the stored password.
        /// </summary>
        private uint TranslatePasswordToBytes(string password, bool output = true)
        {
            var ret = new byte[Length];

            if (!string.IsNullOrEmpty(password))
            {
                ret = password.ToBytes();

                var crc = new CRCGenerator(CRCGenerator.CRCType.CRC32);
                ret = crc.Generate(ret);
            }

            // The reversal applies to both the zero buffer and the CRC result, and BitConverter
            // then reads the first four reversed bytes in machine byte order.
            Array.Reverse(ret);

            if (output)
            {
                Value = ret;
                TranslateToBytes();
            }

            return BitConverter.ToUInt32(ret, 0);
        }

        internal override ConfigurationParameter Clone()
        {
            var ret = new PasswordConfigParameter(Location, Endian);
            ret.Update(GetConfigClone());

            return ret;
        }

        protected override void TranslateToBytes()
        {
            ConfigBytes = Value;
        }

        protected override void TranslateToParameter(byte[] newConfiguration)
        {
            Value = newConfiguration;
            // Hash is taken from the first four bytes read back, so Test can compare a candidate
            // against the password already held in configuration.
            Hash = BitConverter.ToUInt32(newConfiguration, 0);
        }

        public bool Test(string TestString)
        {
            return Hash == TranslatePasswordToBytes(TestString, false);
        }

        public override string ToString()
        {
            return Description + Strings.PasswordDescription + (IsSet ? Strings.IsSetTrue : Strings.IsSetFalse);
        }
    }
}
