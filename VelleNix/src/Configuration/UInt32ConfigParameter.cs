/*
 * Four-byte unsigned configuration value, converted both ways between the raw buffer and Value
 * with BitConverter in the machine's byte order; the constructor fixes the length at four and sets
 * _UpdateOn to Never.
 */
using System;

namespace VelleNix.Configuration
{
    internal class UInt32ConfigParameter
        : ConfigurationParameter<UInt32>
    {
        internal UInt32ConfigParameter(string description, int parameterLocation) 
            : base(description, parameterLocation, 4)
        {
            _UpdateOn = UpdateOn.Never;
        }

        internal override ConfigurationParameter Clone()
        {
            var configParam = new UInt32ConfigParameter(_descriptionResource, Location);
            configParam.Update(GetConfigClone());
            return configParam;
        }

        protected override void TranslateToParameter(byte[] b)
        {
            // BitConverter throws if the buffer holds fewer than four bytes.
            Value = BitConverter.ToUInt32(b, 0);
        }

        protected override void TranslateToBytes()
        {
            ConfigBytes = BitConverter.GetBytes(Value);
        }
    }
}
