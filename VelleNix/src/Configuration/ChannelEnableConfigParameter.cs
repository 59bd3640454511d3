namespace VelleNix.Configuration
{
    internal class ChannelEnableConfigParameter : GenericConfigParameter
    {
        #region Constructor

        /// <summary>
        /// Constructs ChannelEnableConfigParameter child of ConfigurationParameter and initiates the base class function GetCommand.
        /// Allows you to set an individual channel to enabled or disabled.
        /// </summary>
        /// <param name="length">Number of bytes to send to the device</param>
        /// <param name="location">Actual index to start the ParameterData</param>
        internal ChannelEnableConfigParameter(int location, int length)
            : base("Channel Enable", location, length)
        {
            // Writes for this parameter go out with WriteChannelEnable.
            AssociatedCommand = COMCommand.WriteChannelEnable;
            // Updated with the configuration, unlike channel names, which update while running.
            _UpdateOn = UpdateOn.Configuration;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Returns a clone of this class
        /// </summary>
        internal override ConfigurationParameter Clone()
        {
            // The clone is rebuilt from location and length, then filled from the copied config.
            var clone = new ChannelEnableConfigParameter(Location, Length);
            clone.Update(GetConfigClone());
            return clone;
        }
        #endregion
    }
}
