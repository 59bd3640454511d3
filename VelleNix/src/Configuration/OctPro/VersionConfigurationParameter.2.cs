using MTCommon;

namespace VelleNix.Configuration.OctPro
{
    /// <summary>
    /// Configuration parameter for <see cref="Version"/>s.
    /// </summary>
    internal class VersionConfigurationParameter : ConfigurationParameter<System.Version>
    {
        /// <summary>
        /// Two bytes, high byte first, as the OctPro boards store their versions.
        /// </summary>
        internal VersionConfigurationParameter(string descriptionResource, int location)
            : this(descriptionResource, location, 2, Endianness.BigEndian)
        {
        }

        #region Locals
        /// <summary>
        /// Byte order used both to write and to read the version, so one instance always
        /// round-trips its own bytes.
        /// </summary>
        private readonly Endianness _endianness;
        #endregion

        #region Constructor
        /// <summary>
        /// Create a new instance of the <see cref="VersionConfigurationParameter"/> class.
        /// </summary>
        internal VersionConfigurationParameter(string descriptionResource, int loc, int length, Endianness endianness)
            : base(descriptionResource, loc, length)
        {
            _endianness = endianness;
        }
        #endregion

        #region Methods
        /// <inheritdoc />
        protected override void TranslateToBytes()
        {
            ConfigBytes = Value.ToBytes(Length, _endianness);
        }

        /// <inheritdoc />
        protected override void TranslateToParameter(byte[] b)
        {
            Value = b.ToVersion(0, Length, _endianness);
        }

        /// <inheritdoc />
        internal override ConfigurationParameter Clone()
        {
            var result = new VersionConfigurationParameter(_descriptionResource, Location, Length, _endianness);
            // The clone copies the raw bytes rather than Value, so the copy decodes exactly what
            // this instance last held.
            result.Update(GetConfigClone());
            return result;
        }

        /// <inheritdoc />
        public override string ToString()
        {
            // Throws if Value is null, since it is dereferenced directly.
            return Value.ToString();
        }
        #endregion
    }
}
