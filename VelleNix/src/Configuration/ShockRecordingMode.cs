namespace VelleNix.Configuration
{
    using MTCommon;

    /// <summary>
    /// Determines how the Shock Recorder readings will be recorded.
    /// </summary>
    public enum ShockRecordingMode
    {
        /// <summary>
        /// Record the maximum reading for each log interval.
        /// </summary>
        [LocalizableDescription("Peak", typeof(Properties.Resources))]
        Peak = 0x00,
        /// <summary>
        /// Record a reading at each log interval.
        /// </summary>
        [LocalizableDescription("Instantaneous", typeof(Properties.Resources))]
        Instantaneous = 0x01
    }
}
