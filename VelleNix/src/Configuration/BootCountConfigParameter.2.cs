using System;
using System.Linq;
using h = VelleNix.Helpers.HardwareModel;

namespace VelleNix.Configuration
{
    /// <summary>
    /// Represents a configuration parameter for the number of boot counts for a device.
    /// </summary>
    internal class BootCountConfigParameter : ConfigurationParameter
    {
        internal override ConfigurationParameter Clone()
        {
            BootCountConfigParameter newParameter = new BootCountConfigParameter(Location);
            newParameter.Update(GetConfigClone());
            return newParameter;
        }

        #region Public Properties

        /// <summary>
        /// Gets or sets the number of the device boot counts.
        /// </summary>
        public int BootCounts
        {
            get { return _bootCounts; }
            set
            {
                if (value == _bootCounts)
                {
                    return;
                }
                _bootCounts = value;
                OnPropertyChanged(h.BOOT_COUNT);
            }
        }

        #endregion //Public Properties

        #region Protected Methods

        protected override void TranslateToParameter(byte[] rawValue)
        {
            // Reads only the first two bytes as an unsigned 16-bit count, so the value is between
            // 0 and 65535; rawValue needs at least two bytes.
            BootCounts = BitConverter.ToUInt16(rawValue, 0);
        }

        /// <summary>
        /// Left empty because the count is read only, so this parameter never produces bytes to
        /// write.
        /// </summary>
        protected override void TranslateToBytes()
        {
            //unneeded since the boot count is read only from the device
        }

        #endregion //Protected Methods

        #region Private Fields

        private int _bootCounts;

        #endregion //Private Fields
    }
}
