namespace VelleNix.Configuration
{
    using MTCommon;

    /// <summary>
    /// Configures LCD's backlight mode.
    /// </summary>
    public enum BacklightMode
    {
        /// <summary>
        /// BACKLIGHT ON/AUTO IS INVALID
        /// </summary>
        Invalid = -1,
        /// <summary>
        /// White background and black text on LCD.
        /// </summary>
        [LocalizableDescription("Off", typeof(Properties.Resources))]
        Off = 0x00,
        /// <summary>
        /// Backlight comes on automatically when a button is pushed.
        /// </summary>
        [LocalizableDescription("Auto", typeof(Properties.Resources))]
        Auto = 0x10,
        /// <summary>
        /// Green background, black text.
        /// </summary>
        [LocalizableDescription("On", typeof(Properties.Resources))]
        On = 0x20,
    }
}
