using System;

namespace VelleNix.Configuration
{
    internal partial class BootCountConfigParameter : ConfigurationParameter
    {
        internal BootCountConfigParameter(int location)
            : base("Boot Count", location, 2)
        {
        }

        #region Private members
        private int _bootCounts;
        #endregion

        #region Properties

        /// <summary>
        /// Returns a clone of this class
        /// </summary>
        internal override ConfigurationParameter Clone()
        {
            // The clone keeps the same location and takes its count from the copied config.
            var clone = new BootCountConfigParameter(Location);
            clone.Update(GetConfigClone());
            return clone;
        }

        /// <summary>
        /// Get or sets the number of device boots
        /// </summary>
        public int BootCounts
        {
            get
            {
                return _bootCounts;
            }
            set
            {
                // Setting the same value raises no PropertyChanged.
                if (value == _bootCounts) return;
                _bootCounts = value;
                OnPropertyChanged("BootCounts");
            }
        }

        #endregion
        #region Methods

        /// <summary>
        /// Translates the response bytes to the boot count
        /// </summary>
        /// <param name="configBytes">The response data</param>
        protected override void TranslateToParameter(byte[] configBytes)
        {
            // The first two bytes are read as unsigned 16-bit in machine byte order, so the range
            // is 0 to 65535. For example, 2A 00 gives 42.
            BootCounts = BitConverter.ToUInt16(configBytes, 0);
        }

        /// <summary>
        /// Boot count is only read from the device. Nothing is written back.
        /// </summary>
        protected override void TranslateToBytes()
        {
        }
        #endregion
    }
}
