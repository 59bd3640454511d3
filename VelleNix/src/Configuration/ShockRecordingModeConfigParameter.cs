namespace VelleNix.Configuration
{
    using static StringHelper;

    /// <summary>
    /// Represents the shock recording mode config parameter
    /// </summary>
    internal class ShockRecordingModeConfigParameter : ConfigurationParameter<ShockRecordingMode>
    {
        #region Constructors

        /// <summary>
        /// Creates a new instance of the <see cref="ShockRecordingModeConfigParameter"/> class.
        /// </summary>
        /// <param name="pStartLocation">The parameter start location</param>
        internal ShockRecordingModeConfigParameter(int pStartLocation)
            : base(A(-1943375294), pStartLocation, 1)
        {
            // This parameter belongs to the UpdateOn.Start group and is written with
            // WriteShockRecordingMode; a clone gets both again from this constructor.
            _UpdateOn = UpdateOn.Start;
            AssociatedCommand = COMCommand.WriteShockRecordingMode;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Wrapper class for deep copying operations on this class type.
        /// </summary>
        /// <returns>Clone of this class type.</returns>
        internal override ConfigurationParameter Clone()
        {
            // Only Location is passed; the one-byte length is fixed by the constructor.
            ShockRecordingModeConfigParameter newClass = new ShockRecordingModeConfigParameter(Location);
            // Copies the state through the config bytes, not through Value.
            newClass.Update(GetConfigClone());
            return newClass;
        }

        /// <summary>
        /// Translates provided bytes to set the configuration parameter value
        /// </summary>
        /// <param name="b">Bytes containing parameter value</param>
        protected override void TranslateToParameter(byte[] b) => Value = (ShockRecordingMode)b[0];

        /// <summary>
        /// Sets the config bytes to the byte representation of the parameter value
        /// </summary>
        protected override void TranslateToBytes() => ConfigBytes = new byte[] { (byte)Value };

        #endregion
    }
}
