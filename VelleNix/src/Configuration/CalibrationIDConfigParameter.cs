namespace VelleNix.Configuration
{
    /// <summary>
    /// Gets or Sets the Calibration ID.
    /// </summary>
    internal partial class CalibrationIDConfigParameter : GenericIntConfigParameter
    {
        #region Methods

        /// <summary>
        /// Returns a clone of this class
        /// </summary>
        internal override ConfigurationParameter Clone()
        {
            // Location, length and endianness are all carried over, so the clone reads the same
            // bytes the same way.
            var clone = new CalibrationIDConfigParameter(Location, Length, Endian);
            clone.Update(GetConfigClone());
            return clone;
        }
        #endregion
    }
}
