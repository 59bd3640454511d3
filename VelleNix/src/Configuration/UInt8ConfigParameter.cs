/*
 * Single-byte value, so byte order never matters: the constructor reserves one byte,
 * TranslateToParameter takes the first buffer entry as Value, and TranslateToBytes wraps Value in
 * a new one-element array for ConfigBytes.
 */
namespace VelleNix.Configuration
{
    /// <summary>
    /// Represents a <see cref="System.Byte"/> type configuration.
    /// </summary>
    internal class UInt8ConfigParameter : ConfigurationParameter<byte>
    {
        internal UInt8ConfigParameter(string description, int parameterLocation)
            : base(description, parameterLocation, 1)
        {
            _UpdateOn = UpdateOn.Never;
        }

        internal override ConfigurationParameter Clone()
        {
            var configParam = new UInt8ConfigParameter(_descriptionResource, Location);
            configParam.Update(GetConfigClone());
            return configParam;
        }

        protected override void TranslateToParameter(byte[] b)
        {
            // An empty buffer throws IndexOutOfRangeException, and any extra bytes are ignored.
            Value = b[0];
        }

        protected override void TranslateToBytes()
        {
            ConfigBytes = new[]{Value};
        }
    }
}
