namespace VelleNix.Configuration
{
    /// <summary>
    /// This class is to set and store the names of the channels
    /// </summary>
    internal class ChannelNamesConfigParameter : StringParameterConfigParameter
    {
        #region Constructors

        /// <summary>
        /// Construct a new ChannelNamesConfigParameter with the specified length
        /// </summary>
        /// <param name="length">Length of the parameter</param>
        /// <param name="location">Location in ConfigBytes of the parameter</param>
        internal ChannelNamesConfigParameter(int location, int length)
            : base("Channel Name(s)", location, length)
        {
            // Writes for this parameter go out with WriteChannelNames.
            AssociatedCommand = COMCommand.WriteChannelNames;
            // Marked WhileRunning, unlike channel enable, which updates with the configuration.
            _UpdateOn = UpdateOn.WhileRunning;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Returns a clone of this class
        /// </summary>
        internal override ConfigurationParameter Clone()
        {
            // The clone is rebuilt from location and length, then filled from the copied config.
            var clone = new ChannelNamesConfigParameter(Location, Length);
            clone.Update(GetConfigClone());
            return clone;
        }
        #endregion
    }
}
