/*
 * Two-byte unsigned configuration value: TranslateToParameter turns the raw bytes into Value and
 * TranslateToBytes turns Value back into ConfigBytes, both in the machine's byte order.
 */
using System;

namespace VelleNix.Configuration
{
    internal class UInt16ConfigParameter
        : ConfigurationParameter<UInt16>
    {
        internal UInt16ConfigParameter(string description, int parameterLocation)
            : base(description, parameterLocation, 2)
        {
            _UpdateOn = UpdateOn.Never;
        }

        internal override ConfigurationParameter Clone()
        {
            var configParam = new UInt16ConfigParameter(_descriptionResource, Location);
            configParam.Update(GetConfigClone());
            return configParam;
        }

        protected override void TranslateToParameter(byte[] b)
        {
            // On a little-endian machine the bytes 0x34, 0x12 give 0x1234, which is 4660.
            Value = BitConverter.ToUInt16(b, 0);
        }

        protected override void TranslateToBytes()
        {
            ConfigBytes = BitConverter.GetBytes(Value);
        }
    }
}
