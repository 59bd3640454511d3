/*
 * Stores a System.Version in a field of Length bytes, using a byte order fixed when the parameter
 * is built. Encoding both ways goes through the ToBytes and ToVersion extensions with that length
 * and order.
 */
using System;

namespace VelleNix.Configuration.OctPro
{
    internal class VersionConfigurationParameter : ConfigurationParameter<Version>
    {
        private readonly Endianness _endianness;

        internal VersionConfigurationParameter(string descriptionResource, int location, int length, Endianness endianness) : base(descriptionResource, location, length)
        {
            _endianness = endianness;
        }

        protected override void TranslateToBytes()
        {
            ConfigBytes = Value.ToBytes(Length, _endianness);
        }

        protected override void TranslateToParameter(byte[] b)
        {
            Value = b.ToVersion(0, Length,  _endianness);
        }

        internal override ConfigurationParameter Clone()
        {
            // The clone keeps the same length and byte order and gets its value through Update
            // with a copy of the configuration bytes.
            var clone = new VersionConfigurationParameter(_descriptionResource, Location, Length, _endianness);
            clone.Update(GetConfigClone());
            return clone;
        }

        public override string ToString()
        {
            // Shows the decoded version itself, for example "1.2.3" for a version 1.2.3.
            return Value.ToString();
        }
    }
}
