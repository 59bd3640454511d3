using System;
using System.Linq;
using System.Text;
using MTCommon.Extensions;
using MTCommon.Interfaces;

namespace VelleNix.Configuration
{
    /// <summary>
    /// Represents a configuration parameter with a <see cref="ushort"/> value.
    /// </summary>
    internal class UInt16ConfigParameter : ConfigurationParameter<ushort>
    {
        /// <summary>
        /// Creates and initializes a new instance of the <see cref="UInt16ConfigParameter"/> class.
        /// </summary>
        /// <param name="descriptionResource">The description for the configuration parameter.</param>
        /// <param name="location">The config bytes location for the configuration parameter.</param>
        internal UInt16ConfigParameter(string descriptionResource, int location) : base(descriptionResource, location, 2)
        {
            // Never is set here, so this value is not refreshed by the usual update pass; the
            // two-byte length comes from the base call.
            _UpdateOn = UpdateOn.Never;
        }

        /// <summary>
        /// Returns a cloned version of the <see cref="UInt16ConfigParameter"/>.
        /// </summary>
        /// <returns>Cloned <see cref="UInt16ConfigParameter"/>.</returns>
        internal override ConfigurationParameter Clone()
        {
            // The copy is built from the same description and location, then given a clone of the
            // config bytes rather than a shared array.
            return new UInt16ConfigParameter(_descriptionResource, Location).Update(GetConfigClone());
        }

        /// <summary>
        /// Translate the byte array from a device response to C# readable data and assign to Value.
        /// </summary>
        /// <param name="bytes">Byte array to be translated.</param>
        protected override void TranslateToParameter(byte[] bytes)
        {
            // BitConverter reads in machine byte order, which is little-endian on the usual .NET
            // Framework hosts; bytes must hold at least two entries from index zero.
            Value = BitConverter.ToUInt16(bytes, 0);
        }

        /// <summary>
        /// Translate the <see cref="ConfigurationParameter.Value"/> data into a properly formatted byte array that the device will be readable.
        /// </summary>
        protected override void TranslateToBytes()
        {
            // GetBytes always yields two bytes here, matching the length passed to the base
            // constructor.
            ConfigBytes = BitConverter.GetBytes(Value);
        }
}   }
