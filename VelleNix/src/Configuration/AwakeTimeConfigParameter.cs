using System;

namespace VelleNix.Configuration
{
    /// <summary>
    /// Shows the amount of time since the
    /// device powered up
    /// </summary>
    internal partial class AwakeTimeConfigParameter : ConfigurationParameter
    {
        internal AwakeTimeConfigParameter(int location)
            : base("Awake Time", location, 3)
        {
        }

        #region Private members

        private TimeSpan _awakeTime;

        #endregion

        #region Methods

        /// <summary>
        /// Returns a clone of this class
        /// </summary>
        internal override ConfigurationParameter Clone()
        {
            // The clone keeps the same location and takes its awake time from the copied config.
            var clone = new AwakeTimeConfigParameter(Location);
            clone.Update(GetConfigClone());
            return clone;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Awake time
        /// </summary>
        public TimeSpan AwakeTime
        {
            get
            {
                return _awakeTime;
            }
            set
            {
                // Setting the same value raises no PropertyChanged.
                if (value == _awakeTime) return;
                _awakeTime = value;
                OnPropertyChanged("AwakeTime");
            }
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Translates the bytes to the parameter,
        /// in this case the bytes are stored to _awakeTime
        /// </summary>
        /// <param name="configBytes">Bytes to read from</param>
        protected override void TranslateToParameter(byte[] configBytes)
        {
            // CopyTo throws if configBytes holds more than 4 bytes. Shorter input leaves the high
            // bytes zero.
            byte[] awakeTimeBytes = new byte[4];
            configBytes.CopyTo(awakeTimeBytes, 0);
            // The value is unsigned seconds in machine byte order. For example, bytes 10 0E 00 00
            // give 3600 seconds, which is one hour.
            AwakeTime = TimeSpan.FromSeconds(BitConverter.ToUInt32(awakeTimeBytes, 0));
        }

        /// <summary>
        /// Translates _awakeTime to bytes in
        /// order to be sent to a logger
        /// </summary>
        protected override void TranslateToBytes()
        {
            // Awake time cannot be sent to the logger
        }
        #endregion
    }
}
