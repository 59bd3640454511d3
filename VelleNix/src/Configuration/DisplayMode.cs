namespace VelleNix.Configuration
{
    using MTCommon;

    /// <summary>
    /// Configures LCD's display.
    /// </summary>
    public enum DisplayMode
    {
        /// <summary>
        /// Normal display of configured channel readings only, will turn off after a button is pressed.
        /// </summary>
        [LocalizableDescription("Auto", typeof(Properties.Resources))]
        Auto = 0x00,
        /// <summary>
        /// Normal display of configured channel readings with option to change value in remote mode.
        /// </summary>
        [LocalizableDescription("On", typeof(Properties.Resources))]
        On = 0x80
    }
}
