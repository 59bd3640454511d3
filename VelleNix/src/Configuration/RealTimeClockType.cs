namespace VelleNix.Configuration
{
    /// <summary>
    /// Defines when the Real Time Clock will get its next reading.
    /// When set to SecondSynchronous, the RTC will take a sample just after each rising edge of Time Since start.
    /// For example, if the Temp sample interval is 10s, but RTC is SecondSynchronous, the first RTC sample will be at 15s.
    /// Then you will get one every 10s. When set to ReadingSynchronous, the RTC will try to take readings exactly on the sample rate. First reading will be at 10 s, second at 20s.
    /// SecondSynchronous gave us more problems than it solved, so it is no longer used.
    /// </summary>
    internal enum RealTimeClockType
    {
        /// <summary>
        /// RTC disabled.
        /// </summary>
        None = 0x00,
        /// <summary>
        /// The RTC will take a sample just after each rising edge of Time Since start.
        /// </summary>
        SecondSynchronous = 0x01,
        /// <summary>
        /// The RTC will try to take readings exactly on the sample rate.
        /// </summary>
        ReadingSynchronous = 0x02,
        /// <summary>
        /// Not Presently Used.
        /// </summary>
        StartSynchronous = 0x03,
        /// <summary>
        /// Not Presently Used.
        /// </summary>
        StartSynchronousInverse = 0x04
    }
}
