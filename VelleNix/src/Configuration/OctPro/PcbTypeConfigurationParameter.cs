/*
 * Stores the board type as a signed 16-bit number in two bytes, in machine byte order, cast to and
 * from the PcbType enum.
 */
using VelleNix.Communications.OctPro;
using System;

namespace VelleNix.Configuration.OctPro
{
    internal class PcbTypeConfigurationParameter : ConfigurationParameter<PcbType>
    {
        protected override void TranslateToParameter(byte[] b)
        {
            // A number that matches no named PcbType member is kept as its raw enum value.
            Value = (PcbType)BitConverter.ToInt16(b, 0);
        }

        protected override void TranslateToBytes()
        {
            ConfigBytes = BitConverter.GetBytes((Int16)Value);
        }

        internal override ConfigurationParameter Clone()
        {
            return new PcbTypeConfigurationParameter(Location)
            {
                Value = Value
            };
        }
    }
}
