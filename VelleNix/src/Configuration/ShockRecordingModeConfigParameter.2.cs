/*
 * Holds the recording mode as a single byte at its location. The byte is cast straight to and from
 * the ShockRecordingMode enum. The value is applied on Start and written with
 * WriteShockRecordingMode.
 */
namespace VelleNix.Configuration
{
    internal class ShockRecordingModeConfigParameter : ConfigurationParameter<ShockRecordingMode>
    {
        #region Constructors

        internal ShockRecordingModeConfigParameter(int location) : base(CommId.ShockRecordingMode, location, 1)
        {
            this._UpdateOn = UpdateOn.Start;
            AssociatedCommand = COMCommand.WriteShockRecordingMode;
        }

        #endregion Constructors

        #region Override Methods

        internal override ConfigurationParameter Clone()
        {
            var shockRecordingMode = new ShockRecordingModeConfigParameter(Location);

            // Copies the current config bytes into the new instance, so it decodes the same value.
            shockRecordingMode.Update(GetConfigClone());

            return shockRecordingMode;
        }

        protected override void TranslateToParameter(byte[] configBytes)
        {
            // Only the first byte is read, and it is not range-checked, so a byte with no named
            // enum member still casts.
            Value = (ShockRecordingMode)configBytes[0];
        }

        protected override void TranslateToBytes()
        {
            this.ConfigBytes = new byte[] { (byte)this.Value };
        }

        #endregion Override Methods
    }
}
