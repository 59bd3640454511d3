namespace VelleNix.Configuration
{
    /// <summary>
    /// Configuration parameter for an extended ID.
    /// </summary>
    internal class ExtendedIDConfigParameter : StringParameterConfigParameter
    {
        #region Constructors

        /// <summary>
        /// Parameterized <see cref="ExtendedIDConfigParameter"/> constructor.
        /// </summary>
        /// <param name="beginLocation">The starting location on a device's configuration page.</param>
        /// <param name="length">The length of the parameter.</param>
        internal ExtendedIDConfigParameter(int beginLocation, int length) : base(Resources.ExtendedIDparameter,
             beginLocation, length)
        {
            // Edits to this parameter are sent with the WriteExtendedID command.
            AssociatedCommand = COMCommand.WriteExtendedID;
            // This value may be written while the device is running.
            _UpdateOn = UpdateOn.WhileRunning;
        }
        #endregion

        #region Inherited Methods

        /// <summary>
        /// Clones this <see cref="ConfigurationParameter"/>.
        /// </summary>
        internal override ConfigurationParameter Clone()
        {
            // The clone keeps the same location and length and takes a copy of the current
            // configuration bytes.
            ExtendedIDConfigParameter clone = new ExtendedIDConfigParameter(Location, Length);
            clone.Update(GetConfigClone());

            return clone;
        }

        #endregion
    }
}
