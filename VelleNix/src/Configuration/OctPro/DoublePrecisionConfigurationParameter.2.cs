/*
 * Converts a double to and from its eight-byte BitConverter form, and clones itself into a new
 * parameter with the same description and location.
 */
using System;

namespace VelleNix.Configuration.OctPro
{
    /// <summary>
    /// <see cref="ConfigurationParameter{T}"/> for <see cref="double"/>s.
    /// </summary>
    internal partial class DoublePrecisionConfigurationParameter : ConfigurationParameter<double>
    {
        protected override void TranslateToBytes()
        {
            // Bytes come in the host's byte order, so on a little-endian host 1.0 gives 00 00 00
            // 00 00 00 F0 3F.
            ConfigBytes = BitConverter.GetBytes(Value);
        }

        protected override void TranslateToParameter(byte[] b)
        {
            Value = BitConverter.ToDouble(b, 0);
        }

        internal override ConfigurationParameter Clone()
        {
            var result = new DoublePrecisionConfigurationParameter(_descriptionResource, Location);
            result.Update(GetConfigClone());
            return result;
        }
    }
}
