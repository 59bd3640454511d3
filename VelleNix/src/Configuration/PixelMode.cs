namespace VelleNix.Configuration
{
    using MTCommon;

    /// <summary>
    /// Configures LCD's pixel mode.
    /// </summary>
    public enum PixelMode
    {
        /// <summary>
        /// White background and black text on LCD.
        /// </summary>
        [LocalizableDescription("Normal", typeof(Properties.Resources))]
        Normal = 0x00,
        /// <summary>
        /// Black background and white text on LCD.
        /// </summary>
        [LocalizableDescription("Inverted", typeof(Properties.Resources))]
        Inverted = 0x01
    }
}
