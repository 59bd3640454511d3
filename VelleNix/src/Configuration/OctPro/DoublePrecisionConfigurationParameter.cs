/*
 * Stores a double-precision configuration value as its eight raw bytes at a fixed location,
 * converting both ways with BitConverter and so in the machine's byte order.
 */
using System;

namespace VelleNix.Configuration.OctPro
{
    internal class DoublePrecisionConfigurationParameter : ConfigurationParameter<double>
    {
        internal DoublePrecisionConfigurationParameter(string description, int location)
            : base(description, location, sizeof(double))
        {
        }

        protected override void TranslateToBytes()
        {
            ConfigBytes = BitConverter.GetBytes(Value);
        }

        protected override void TranslateToParameter(byte[] b)
        {
            Value = BitConverter.ToDouble(b, 0);
        }

        /// <summary>
        /// The clone gets its state through Update with a copy of this parameter's configuration
        /// bytes, not by copying Value directly.
        /// </summary>
        internal override ConfigurationParameter Clone()
        {
            var clone = new DoublePrecisionConfigurationParameter(_descriptionResource, Location);
            clone.Update(GetConfigClone());
            return clone;
        }
    }
}
