using System;

namespace VelleNix.Configuration
{
    /// <summary>
    /// Represents a configuration parameter with a <see cref="TimeSpan"/> value.
    /// </summary>
    internal partial class UpTimeConfigParameter : ConfigurationParameter
    {
        /// <summary>
        /// Returns a cloned version of the <see cref="UpTimeConfigParameter"/>.
        /// </summary>
        /// <returns>Cloned <see cref="UpTimeConfigParameter"/>.</returns>
        internal override ConfigurationParameter Clone()
        {
            // The clone reuses only the location, then copies the config bytes, so the uptime is
            // rebuilt from those bytes.
            return new UpTimeConfigParameter(Location).Update(GetConfigClone());
        }

        private TimeSpan _upTime;
        /// <summary>
        /// Gets the uptime of the device.
        /// </summary>
        public TimeSpan UpTime
        {
            get { return _upTime; }
            set
            {
                // Change notification fires only on a real change, so repeated reads of the same
                // uptime raise no event.
                if (value != _upTime)
                {
                    _upTime = value;
                    OnPropertyChanged("UpTime");
                }
            }
        }

        /// <summary>
        /// Translate the byte array from a device response to C# readable data and assign to Value.
        /// </summary>
        /// <param name="bytes">Byte array to be translated.</param>
        protected override void TranslateToParameter(byte[] bytes)
        {
            // The device counts whole seconds as an unsigned 32-bit value; for example 90061 gives
            // one day, one hour, one minute and one second.
            UpTime = TimeSpan.FromSeconds((double)BitConverter.ToUInt32(bytes, 0));
        }

        /// <summary>
        /// Translate the <see cref="ConfigurationParameter.Value"/> data into a properly formatted byte array that the device will be readable.
        /// </summary>
        protected override void TranslateToBytes()
        {
        }
}   }
