using System;
using System.Linq;
using System.Text;
using MTCommon.Extensions;
using MTCommon.Interfaces;

namespace VelleNix.Configuration
{
    /// <summary>
    /// Represents a configuration parameter with a <see cref="uint"/> value.
    /// </summary>
    internal class UInt32ConfigParameter : ConfigurationParameter<uint>
    {
        /// <summary>
        /// Creates and initializes a new instance of the <see cref="UInt32ConfigParameter"/> class.
        /// </summary>
        /// <param name="descriptionResource">The description for the configuration parameter.</param>
        /// <param name="location">The config bytes location for the configuration parameter.</param>
        internal UInt32ConfigParameter(string descriptionResource, int location) : base(descriptionResource, location, 4)
        {
            // Never is set here, so this value is not refreshed by the usual update pass; the
            // four-byte length comes from the base call.
            _UpdateOn = UpdateOn.Never;
        }

        /// <summary>
        /// Returns a cloned version of the <see cref="UInt32ConfigParameter"/>.
        /// </summary>
        /// <returns>Cloned <see cref="UInt32ConfigParameter"/>.</returns>
        internal override ConfigurationParameter Clone()
        {
            // The copy is built from the same description and location, then given a clone of the
            // config bytes rather than a shared array.
            return new UInt32ConfigParameter(_descriptionResource, Location).Update(GetConfigClone());
        }

        /// <summary>
        /// Translate the byte array from a device response to C# readable data and assign to Value.
        /// </summary>
        /// <param name="bytes">Byte array to be translated.</param>
        protected override void TranslateToParameter(byte[] bytes)
        {
            // BitConverter reads in machine byte order; bytes must hold at least four entries from
            // index zero or this throws.
            Value = BitConverter.ToUInt32(bytes, 0);
        }

        /// <summary>
        /// Translate the <see cref="ConfigurationParameter.Value"/> data into a properly formatted byte array that the device will be readable.
        /// </summary>
        protected override void TranslateToBytes()
        {
            // GetBytes always yields four bytes here, matching the length passed to the base
            // constructor.
            ConfigBytes = BitConverter.GetBytes(Value);
        }
}   }
