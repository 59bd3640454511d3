namespace VelleNix.Configuration
{
    using MTCommon;

    /// <summary>
    /// Defines the LCD's data text size.
    /// </summary>
    public enum ChannelSize
    {
        /// <summary>
        /// Invalid is -1, apart from the selectable sizes 0 to 4, and carries no display label.
        /// </summary>
        Invalid = -1,
        /// <summary>
        /// Extra small.
        /// </summary>
        [LocalizableDescription("ExtraSmall", typeof(Properties.Resources))]
        XSmall = 0,
        /// <summary>
        /// Small.
        /// </summary>
        [LocalizableDescription("Small", typeof(Properties.Resources))]
        Small = 1,
        /// <summary>
        /// Medium.
        /// </summary>
        [LocalizableDescription("Medium", typeof(Properties.Resources))]
        Medium = 2,
        /// <summary>
        /// Large.
        /// </summary>
        [LocalizableDescription("Large", typeof(Properties.Resources))]
        Large = 3,
        /// <summary>
        /// Extra large.
        /// </summary>
        [LocalizableDescription("ExtraLarge", typeof(Properties.Resources))]
        XLarge = 4
    }
}
