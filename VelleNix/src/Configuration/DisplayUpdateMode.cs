namespace VelleNix.Configuration
{
    using MTCommon;

    /// <summary>
    /// Configures LCD's update mode.
    /// </summary>
    public enum DisplayUpdateMode
    {
        /// <summary>
        /// Update each reading, 3.5s or faster.
        /// </summary>
        [LocalizableDescription("Reading", typeof(Properties.Resources))]
        Reading = 0x00,
        /// <summary>
        /// Choose one or more channels to update.
        /// </summary>
        [LocalizableDescription("Custom", typeof(Properties.Resources))]
        Custom = 0x40
    }
}
