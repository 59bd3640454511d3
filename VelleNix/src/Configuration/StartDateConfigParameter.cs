namespace VelleNix.Configuration
{
    using static StringHelper;

    /// <summary>
    /// Represents a start date configuration parameter
    /// </summary>
    public class StartDateConfigParameter : SystemTimeConfigParameter
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of <see cref="StartDateConfigParameter"/> class
        /// </summary>
        /// <param name="pLocation">Starting location of the parameter in a command string</param>
        /// <param name="pLength">Length of the parameter in bytes</param>
        /// <param name="pTimeDivisor">Factor to be used when performing a setter operation. [Divide]</param>
        internal StartDateConfigParameter(int pLocation, int pLength, int pTimeDivisor)
            : base(A(-1943375267), pLocation, pLength, pTimeDivisor)
        {
            // Writes go through WriteStartDate and the parameter is in the UpdateOn.Start group;
            // clones get both again from this constructor.
            AssociatedCommand = COMCommand.WriteStartDate;
            _UpdateOn = UpdateOn.Start;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Wrapper class for deep copying operations on this class type
        /// </summary>
        /// <returns>Clone of this class type</returns>
        internal override ConfigurationParameter Clone()
        {
            // Location, Length and TimeDivisor are all passed so the clone reads and writes the
            // same byte range with the same scaling.
            StartDateConfigParameter newClass = new StartDateConfigParameter(Location, Length, TimeDivisor);
            // Copies the state through the config bytes.
            newClass.Update(GetConfigClone());
            return newClass;
        }

        #endregion
    }
}
