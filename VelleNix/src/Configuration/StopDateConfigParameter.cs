namespace VelleNix.Configuration
{
    using static StringHelper;

    /// <summary>
    /// Represents a stop date configuration parameter
    /// </summary>
    internal class StopDateConfigParameter : SystemTimeConfigParameter
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of <see cref="StopDateConfigParameter"/> class
        /// </summary>
        /// <param name="pLocation">Starting location of the parameter in a command
        /// string</param>
        /// <param name="pLength">Length of the parameter in bytes</param>
        /// <param name="pTimeDivisor">Factor to be used when performing a
        /// setter operation. [Divide]</param>
        internal StopDateConfigParameter(int pLocation, int pLength, int pTimeDivisor)
            : base(A(-1943375199), pLocation, pLength, pTimeDivisor)
        {
            // Writes go through WriteStopDate and the parameter is in the UpdateOn.Start group,
            // the same as the start date.
            AssociatedCommand = COMCommand.WriteStopDate;
            _UpdateOn = UpdateOn.Start;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Wrapper class for deep copying operations on this class type
        /// </summary>
        /// <returns>
        /// Clone of this class type
        /// </returns>
        internal override ConfigurationParameter Clone()
        {
            // Location, Length and TimeDivisor are passed so the clone uses the same byte range
            // and time scaling.
            StopDateConfigParameter newClass = new StopDateConfigParameter(Location, Length, TimeDivisor);
            // Copies the state through the config bytes, not through Value.
            newClass.Update(GetConfigClone());
            return newClass;
        }

        #endregion
    }
}
