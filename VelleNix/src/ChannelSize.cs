namespace VelleNix
{
    /// <summary>
    /// The size designation for channels in reports.
    /// </summary>
    public enum ChannelSize
    {
        /// <summary>
        /// Sizes run from 1 to 5; None and Invalid are outside that scale.
        /// </summary>
        Invalid = -1,
        None = 0,
        XSmall = 1,
        Small = 2,
        Medium = 3,
        Large = 4,
        XLarge = 5
    }
}
