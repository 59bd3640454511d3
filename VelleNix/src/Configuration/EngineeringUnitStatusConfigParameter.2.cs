/*
 * Holds a channel's engineering-unit status as one configuration byte and maps its top three bits
 * to an EngineeringUnitStatus object. Reading bytes sets the object's Enabled, Prompt and
 * SoftwareMapped flags directly. Writing bytes back keeps only the Enabled bit and the low nibble
 * already held in ConfigBytes. Assigning a new Status object clears its SoftwareMapped flag and
 * rebuilds the byte before raising the change notification.
 */
using System;
using System.Linq;

using MTCommon.Resources;

namespace VelleNix.Configuration
{
    internal class EngineeringUnitStatusConfigParameter : ConfigurationParameter
    {
        #region members

        private EngineeringUnitStatus _status;

        #endregion members

        #region constructor(s)

        internal EngineeringUnitStatusConfigParameter(int location)
            : base("ConfigParameter_EngineeringUnitStatus", location, 1)
        {
            Status = new EngineeringUnitStatus();

            // The parameter is marked to take effect at start rather than while running.
            _UpdateOn = UpdateOn.Start;
        }

        #endregion

        #region properties

        /// <summary>
        /// Gets or sets the engineering unit status for the channel
        /// </summary>
        public EngineeringUnitStatus Status
        {
            get { return _status; }
            set
            {
                if (_status == value)
                    return;

                _status = value;
                // A newly assigned status object is never treated as software-mapped; that flag is
                // set only from bytes read in TranslateToParameter.
                _status.SoftwareMapped = false;

                TranslateToBytes();

                OnPropertyChanged("Status");
            }
        }

        #endregion

        #region method(s)

        internal override ConfigurationParameter Clone()
        {
            EngineeringUnitStatusConfigParameter config = new EngineeringUnitStatusConfigParameter(Location);
            config.Update(GetConfigClone());
            return config;
        }

        /// <summary>
        /// Translate status from binary
        /// </summary>
        /// <param name="bytes"></param>
        protected override void TranslateToParameter(byte[] bytes)
        {
            // Mask 0xE0 keeps bits 7 to 5, the three named flags; for example, 0xE5 becomes 0xE0,
            // which sets all three.
            var tempStatus = (EngineeringUnitsStatuses)(bytes[0] & 0xE0);

            Status.Enabled = ((tempStatus & EngineeringUnitsStatuses.Enabled) == EngineeringUnitsStatuses.Enabled);
            Status.Prompt = ((tempStatus & EngineeringUnitsStatuses.Prompt) == EngineeringUnitsStatuses.Prompt);
            Status.SoftwareMapped = ((tempStatus & EngineeringUnitsStatuses.SoftwareMapped) == EngineeringUnitsStatuses.SoftwareMapped);
        }

        /// <summary>
        /// Translate status to binary
        /// </summary>
        protected override void TranslateToBytes()
        {
            byte[] config = new byte[1];
            EngineeringUnitsStatuses tempStatus = EngineeringUnitsStatuses.None;

            // Example: a stored byte of 0xE5 with Enabled true gives 0x80 | 0x05 = 0x85, so
            // Prompt, SoftwareMapped and bit 0x10 are dropped.
            if (Status.Enabled)
                tempStatus |= EngineeringUnitsStatuses.Enabled;

            // Do not persist SoftwareMapped or Prompt. Just remove these when translating to bytes.

            config[0] = (byte)((byte)tempStatus | (ConfigBytes[0] & 0x0F));
            ConfigBytes = config;
        }

        /// <summary>
        /// Each flag value is a bit position in the single config byte; bit 4 and the low nibble
        /// have no name here.
        /// </summary>
        [Flags]
        enum EngineeringUnitsStatuses
        {
            None = 0x00,
            SoftwareMapped = 0x20,
            Prompt = 0x40,
            Enabled = 0x80
        }

        #endregion method(s)
    }
}
