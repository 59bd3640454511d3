using System;
using System.Collections.Generic;
using System.Linq;
using h = VelleNix.Helpers.HardwareModel;

namespace VelleNix.Configuration
{
    /// <summary>
    /// Represents a configuration parameter for the Awake time of a QuickView data logger.
    /// </summary>
    internal class AwakeTimeConfigParameter : ConfigurationParameter
    {
        internal override ConfigurationParameter Clone()
        {
            AwakeTimeConfigParameter newParameter = new AwakeTimeConfigParameter(Location);
            newParameter.Update(GetConfigClone());
            return newParameter;
        }

        #region Public Properties

        /// <summary>
        /// Gets or sets the Awake time of a QuickView data logger.
        /// </summary>
        public TimeSpan AwakeTime
        {
            get { return _awakeTime; }
            set
            {
                if (value == _awakeTime)
                {
                    return;
                }
                _awakeTime = value;
                OnPropertyChanged(h.AWAKE_TIME);
            }
        }

        #endregion //Public Properties

        #region Protected Methods

        protected override void TranslateToParameter(byte[] rawValue)
        {
            // Copies into a 4-byte buffer so a raw value shorter than 4 bytes still decodes,
            // zero-padded in the high bytes; more than 4 bytes makes CopyTo throw.
            var data = new byte[4];
            rawValue.CopyTo(data, 0);
            // The value is unsigned seconds, e.g. bytes 3C 00 00 00 give 60 s; the byte order
            // follows the platform's BitConverter order.
            AwakeTime = TimeSpan.FromSeconds(BitConverter.ToUInt32(data, 0));
        }

        protected override void TranslateToBytes()
        {
            //unneeded since the awake time is read only from the devie
        }

        #endregion //Protected Methods

        #region Private Fields

        private TimeSpan _awakeTime;

        #endregion //Private Fields
    }
}
