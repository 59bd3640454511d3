/*
 * Maps a single configuration byte to and from an EngineeringUnitStatus object, using the top
 * three bits as the Enabled, Prompt and SoftwareMapped flags. Decoding writes all three flags into
 * the existing Status object rather than replacing it. Encoding writes only the Enabled flag and
 * carries over the low four bits of the current byte. Assigning a new Status object clears its
 * SoftwareMapped flag and re-encodes at once.
 */
namespace VelleNix.Configuration
{
    using System;
    using MTCommon;
    using MTCommon.Extensions;

    /// <summary>
    /// Class defining the Engineering Unit Status Configuration
    /// </summary>
    internal class EngineeringUnitStatusConfigParameter : ConfigurationParameter
    {
        #region Fields

        private EngineeringUnitStatus _status;

        #endregion

        #region Constructors

        internal EngineeringUnitStatusConfigParameter(int pLocation) : base("EngineeringUnitStatus".RetValRes(), pLocation, 1)
        {
            Status = new EngineeringUnitStatus();

            this._UpdateOn = UpdateOn.Start;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Describes the EU status.
        /// </summary>
        public EngineeringUnitStatus Status
        {
            get { return this._status; }
            set
            {
                if (value == this._status) { return; }
                this._status = value;

                // Software mapped indicates if the unit has a conversion, we clear it 
                this._status.SoftwareMapped = false;

                // Only Enabled from the new object reaches the byte, so a Prompt flag set on it is
                // dropped here.
                TranslateToBytes();

                OnPropertyChanged("Status");
            }
        }

        #endregion Properties

        #region Methods

        internal override ConfigurationParameter Clone()
        {
            var clone = new EngineeringUnitStatusConfigParameter(Location);
            clone.Update(GetConfigClone());
            return clone;
        }

        protected override void TranslateToParameter(byte[] configBytes)
        {
            // Masking with 0xE0 keeps bits 7, 6 and 5 only; for example 0xA3 masks to 0xA0, which
            // gives Enabled and SoftwareMapped set and Prompt clear.
            EngineeringUnitsStatuses status = ((EngineeringUnitsStatuses)(configBytes[0] & 0xE0));
            Status.Enabled = (status & EngineeringUnitsStatuses.Enabled) == EngineeringUnitsStatuses.Enabled;
            Status.Prompt = (status & EngineeringUnitsStatuses.Prompt) == EngineeringUnitsStatuses.Prompt;
            Status.SoftwareMapped = (status & EngineeringUnitsStatuses.SoftwareMapped) == EngineeringUnitsStatuses.SoftwareMapped;
        }

        protected override void TranslateToBytes()
        {
            byte[] bytes = new byte[1];

            EngineeringUnitsStatuses status = EngineeringUnitsStatuses.None;

            // Only a few statuses can be set
            if (Status.Enabled)
            {
                status |= EngineeringUnitsStatuses.Enabled;
            }

            // The low four bits come from the current byte, while bits 6, 5 and 4 always come out
            // cleared; for example, a current byte of 0x7B with Enabled set gives 0x80 | 0x0B =
            // 0x8B.
            bytes[0] = (byte)((byte)status | (ConfigBytes[0] & 0x0F));

            ConfigBytes = bytes;
        }

        /// <summary>
        /// The values match the three bits kept by the 0xE0 mask when decoding.
        /// </summary>
        [Flags]
        private enum EngineeringUnitsStatuses
        {
            None = 0x00,
            SoftwareMapped = 0x20,
            Prompt = 0x40,
            Enabled = 0x80,
        }
        #endregion Methods
    }
}
