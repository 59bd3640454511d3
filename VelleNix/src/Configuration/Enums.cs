/*
 * Display, channel-size, trigger-edge, shock-recording, battery and backlight settings are held as
 * enums, and most members carry a LocalizableDescription key into Properties.Resources for their
 * display text. The byte-valued settings use separate bits: DisplayMode.On is 0x80,
 * DisplayUpdateMode.Custom is 0x40, and BacklightMode Auto and On are 0x10 and 0x20, so none of
 * their nonzero values overlap.
 */
using VelleNix.Properties;
using MTCommon;

namespace VelleNix.Configuration
{
    /// <summary>
    /// Display mode options
    /// </summary>
    public enum DisplayMode
    {
        /// <summary>
        /// Backlight turns on when a key is pressed and turns off after 1 minute
        /// </summary>
        [LocalizableDescription("Auto", typeof(Properties.Resources))]
        Auto = (byte)0X00,
        /// <summary>
        /// Backlight is always on.
        /// </summary>
        [LocalizableDescription("On", typeof(Properties.Resources))]
        On = (byte)0X80,
    }
    
    /// <summary>
    /// Normal is 0 and Inverted is 1, taken from declaration order.
    /// </summary>
    public enum PixelMode
    {
        [LocalizableDescription("Normal", typeof(Properties.Resources))]
        Normal,
        [LocalizableDescription("Inverted", typeof(Properties.Resources))]
        Inverted,
    }

    public enum ChannelSize
    {
        /// <summary>
        /// Invalid has no description and sits below XSmall, outside the 0 to 4 size range.
        /// </summary>
        Invalid = -1,
        [LocalizableDescription("ExtraSmall", typeof(Properties.Resources))]
        XSmall = 0,
        [LocalizableDescription("Small", typeof(Properties.Resources))]
        Small = 1,
        [LocalizableDescription("Medium", typeof(Properties.Resources))]
        Medium = 2,
        [LocalizableDescription("Large", typeof(Properties.Resources))]
        Large = 3,
        [LocalizableDescription("ExtraLarge", typeof(Properties.Resources))]
        XLarge = 4,
    }

    /// <summary>
    /// Trigger Edge
    /// </summary>
    public enum TriggerEdge
    {
        /// <summary>
        /// Falling Edge
        /// </summary>
        [LocalizableDescription("Falling", typeof(Properties.Resources))]
        Falling,
        /// <summary>
        /// Rising Edge
        /// </summary>
        [LocalizableDescription("Rising", typeof(Properties.Resources))]
        Rising,
    }

    public enum ShockRecordingMode
    {
        [LocalizableDescription("Peak", typeof(Properties.Resources))]
        Peak,
        [LocalizableDescription("Instantaneous", typeof(Properties.Resources))]
        Instantaneous,
    }

    /// <summary>
    /// These members carry no description attributes; their values are 0 to 2 in declaration order.
    /// </summary>
    public enum BatteryChemistryType
    {
        Lithium,
        Alkaline,
        LithiumIon,

    }

    public enum BacklightMode
    {
        /// <summary>
        /// Invalid is -1, outside the 0x00 to 0x20 range of the real modes, and has no description.
        /// </summary>
        Invalid = -1,

        [LocalizableDescription("Off", typeof(Properties.Resources))]
        Off = 0x00,

        /// <summary>
        /// The (byte) cast only converts the constant; the enum's underlying type stays int, so
        /// Auto is 16.
        /// </summary>
        [LocalizableDescription("Auto", typeof(Properties.Resources))]
        Auto = (byte)0x10,

        [LocalizableDescription("On", typeof(Properties.Resources))]
        On = 0x20
    }
    
    public enum DisplayUpdateMode
    {
        [LocalizableDescription("Reading", typeof(Properties.Resources))]
        Reading = 0x00,

        [LocalizableDescription("Custom", typeof(Properties.Resources))]
        Custom = (byte)0x40,
    }
}
