using VelleNix.Properties;

namespace VelleNix.Configuration
{
    /// <summary>
    /// A configuration parameter to allow interaction with a device's hardware revision
    /// </summary>
    internal class HardwareRevisionConfigParameter : ConfigurationParameter
    {
        #region Properties

        /// <summary>
        /// Gets the major version value
        /// </summary>
        public byte Major
        {
            get { return _Major; }
            private set
            {
                // Equal values return early, so a property-changed notification is raised only on
                // a real change.
                if (value == _Major)
                    return;

                _Major = value;
                OnPropertyChanged(Resources.Major);
            }
        }
        private byte _Major;

        /// <summary>
        /// Gets the minor version value
        /// </summary>
        public byte Minor
        {
            get { return _Minor; }
            private set
            {
                if (value == _Minor)
                    return;

                _Minor = value;
                OnPropertyChanged(Resources.Minor);
            }
        }
        private byte _Minor;

        #endregion

        #region Constructor

        /// <summary>
        /// Creates a new instance of <see cref="HardwareRevisionConfigParameter"/>
        /// </summary>
        /// <param name="location">Memory location of this parameter</param>
        internal HardwareRevisionConfigParameter(int location) : base(Resources.HardwareRevisionString, location, 2)
        {
            // The hardware revision is read-only, so TranslateToBytes is left empty.
            _UpdateOn = UpdateOn.Never;
        }

        internal override ConfigurationParameter Clone()
        {
            HardwareRevisionConfigParameter configParameter = new HardwareRevisionConfigParameter(Location);
            configParameter.Update(GetConfigClone());

            return configParameter;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Expects at least two bytes: byte 0 holds the minor number and byte 1 the major number.
        /// </summary>
        protected override void TranslateToParameter(byte[] value)
        {
            Minor = value[(int) Index.Minor];
            Major = value[(int) Index.Major];
        }

        protected override void TranslateToBytes()
        {
            //this parameter is read-only.. no need to translate to bytes ever
        }

        public override string ToString()
        {
            // For example, major 3 and minor 1 display as "3.1".
            return string.Format("{0}.{1}", Major, Minor);
        }

        #endregion

        #region Nested Types

        /// <summary>
        /// These values are byte offsets into the raw value, so reordering them swaps major and
        /// minor when decoding.
        /// </summary>
        private enum Index : byte
        {
            Minor,
            Major,
        }

        #endregion
    }
}
