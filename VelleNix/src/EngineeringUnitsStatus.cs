using System;
using VelleNix.Configuration;

namespace VelleNix
{
    /// <summary>
    /// This structure contains the logger's channel 1 engineering unit scale status.
    /// </summary>
    internal class EngineeringUnitsStatus : ConfigurationParameter
    {
        #region Structures

        /// <summary>
        /// This structure contains the logger's channel 1 engineering unit scale status.
        /// </summary>
        private sEngineeringUnitsStatus _status;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the logger's engineering unit scaling settings.
        /// </summary>
        internal sEngineeringUnitsStatus Status
        {
            get { return _status; }
            set
            {
                _status = value;
                // SoftwareMapped is cleared on every assignment, so a caller cannot set it; only
                // reading from the device restores it.
                _status.SoftwareMapped = false;
                TranslateToBytes();
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="EngineeringUnitsStatus" /> class.
        /// </summary>
        /// <param name="location">The location.</param>
        /// <param name="configBytes">The configuration bytes.</param>
        internal EngineeringUnitsStatus(int location, byte[] configBytes)
            : base("Engineering Units Status", location, sizeof(byte), configBytes)
        {
            _status = new sEngineeringUnitsStatus();

            UpdatesIndependently = false;
        }

        #endregion

        #region Methods

        #region Public Methods

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>Clone of this instance.</returns>
        internal override ConfigurationParameter Clone()
        {
            // The status is copied to the field, so the copied bytes are not re-encoded and keep
            // Prompt and SoftwareMapped.
            return new EngineeringUnitsStatus(Location, FullConfigurationBytes.Clone() as byte[]) { _status = _status };
        }

        #endregion
        #region Private Methods

        /// <summary>
        /// Translate the bytes to parameter.
        /// </summary>
        protected override void TranslateToParameter()
        {
            // Only the top three bits carry scaling flags; the mask drops the lower bits.
            EngineeringUnitsStatuses eStatus = (EngineeringUnitsStatuses)(ConfigBytes[0] & 0xE0);
            _status.Enabled = (eStatus & EngineeringUnitsStatuses.Enabled) == EngineeringUnitsStatuses.Enabled;
            _status.Prompt = (eStatus & EngineeringUnitsStatuses.Prompt) == EngineeringUnitsStatuses.Prompt;
            _status.SoftwareMapped = (eStatus & EngineeringUnitsStatuses.SoftwareMapped) == EngineeringUnitsStatuses.SoftwareMapped;
        }

        /// <summary>
        /// Translate the parameter to bytes.
        /// </summary>
        protected override void TranslateToBytes()
        {
            EngineeringUnitsStatuses eStatus = EngineeringUnitsStatuses.None;
            if (_status.Enabled) eStatus |= EngineeringUnitsStatuses.Enabled;

            // Only the Enabled flag is written back, so Prompt and SoftwareMapped are cleared in
            // the byte. The low nibble is kept, and bit 4 is always cleared.
            ConfigBytes[0] = (byte)((byte)eStatus | (ConfigBytes[0] & 0x0F));
        }

        #endregion
        #endregion
        #region Encapsulation
        /// <summary>
        /// Provides an association between scale statuses and the device bytes that represent them.
        /// </summary>
        [Flags]
        private enum EngineeringUnitsStatuses : int
        {
            /// <summary>
            /// Has no scaling applied.
            /// </summary>
            None = 0x00,

            /// <summary>
            /// Software mapped.
            /// </summary>
            SoftwareMapped = 0x20,

            /// <summary>
            /// Scale units will be asked for on each connect.
            /// </summary>
            Prompt = 0x40,

            /// <summary>
            /// Has scaling applied.
            /// </summary>
            Enabled = 0x80
        }
        #endregion
    }
}
