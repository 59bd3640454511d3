/*
 * Stores a PCB type as a two-byte signed integer at the given location, casting between the enum
 * and short in both directions.
 */
using VelleNix.Communications.OctPro;
using System;

namespace VelleNix.Configuration.OctPro
{
    /// <summary>
    /// Configuration parameter for OctPro board types.
    /// </summary>
    internal partial class PcbTypeConfigurationParameter : ConfigurationParameter<PcbType>
    {
        internal PcbTypeConfigurationParameter(int location)
            : base("PCB Type", location, sizeof(short))
        {
        }

        #region Methods
        protected override void TranslateToParameter(byte[] b)
        {
            // Any short value is cast to PcbType without a range check, so unknown codes survive
            // as plain numbers.
            Value = (PcbType)BitConverter.ToInt16(b, 0);
        }

        protected override void TranslateToBytes()
        {
            ConfigBytes = BitConverter.GetBytes((short)Value);
        }

        internal override ConfigurationParameter Clone()
        {
            var result = new PcbTypeConfigurationParameter(Location)
            {
                Value = this.Value
            };
            return result;
        }
        #endregion
    }
}
