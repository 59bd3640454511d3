namespace VelleNix.Configuration
{
    /// <summary>
    /// Represents the start timer configuration parameter. Used as the start delay.
    /// </summary>
    internal partial class StartTimerConfigParameter : TimeConfigParameter
    {
        internal StartTimerConfigParameter(int location, int length, Endianness endian, int startDelayTicks, int ticksPerDay)
            : base("Start Timer", location, length, endian, startDelayTicks, ticksPerDay)
        {
        }

        #region Methods

        /// <summary>
        /// Wrapper class for deep copying operations on this class type
        /// </summary>
        /// <returns>Clone of this class type</returns>
        internal override ConfigurationParameter Clone()
        {
            // All five layout and timing arguments are passed so the clone scales ticks the same
            // way as this instance.
            StartTimerConfigParameter newClass = new StartTimerConfigParameter(Location, Length, Endian, StartDelayTicks, TicksPerDay);
            newClass.Update(GetConfigClone());
            return newClass;
        }

        #endregion
    }
}
