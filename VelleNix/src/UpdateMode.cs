/*
 * Holds the update-source choice for readings and an internal scheme that packs a UTC offset, a
 * summer-time marker bit and a small zone suffix into one int. TimeZoneConstants supplies the
 * offsets, and each TimeZones value other than None and Local is built from those constants plus a
 * suffix.
 */
namespace VelleNix
{
    /// <summary>
    /// Defines the sources used to get a logger's latest reading.
    /// </summary>
    public enum UpdateMode
    {
        /// <summary>
        /// Latest reading of device
        /// </summary>
        Reading = 0x00,

        /// <summary>
        /// Current reading of device
        /// </summary>
        Custom = 0x40
    }

    /// <summary>
    /// Each whole hour of offset adds 0xE1000 and each half hour adds 0x70800, so UTC0200 is 2 x
    /// 0xE1000 = 0x1C2000 and UTC0330 is 3.5 x 0xE1000 = 0x313800. Every offset leaves its lowest
    /// byte zero, so TimeZones can add a suffix there.
    /// </summary>
    internal static class TimeZoneConstants
    {
        /// <summary>
        /// Serves twice: negative offsets are written as this value minus their magnitude, and
        /// TimeZones ORs it in to mark summer-time zones.
        /// </summary>
        internal const int DSTModifier = 0x10000000;

        internal const int UTC1200 = 0xA8C000;
        internal const int UTC1245 = 0xB34C00;
        internal const int UTC1300 = 0xB6D000;
        internal const int UTC1345 = 0xC15C00;
        internal const int UTC1400 = 0xC4E000;

        internal const int UTC1130 = 0xA1B800;
        internal const int UTC1100 = 0x9AB000;
        internal const int UTC1030 = 0x93A800;
        internal const int UTC1000 = 0x8CA000;
        internal const int UTC0945 = 0x891C00;
        internal const int UTC0930 = 0x859800;
        internal const int UTC0900 = 0x7E9000;
        internal const int UTC0845 = 0x7B0C00;
        internal const int UTC0800 = 0x708000;
        internal const int UTC0700 = 0x627000;
        internal const int UTC0630 = 0x5B6800;
        internal const int UTC0600 = 0x546000;
        internal const int UTC0545 = 0x50DC00;
        internal const int UTC0530 = 0x4D5800;
        internal const int UTC0500 = 0x465000;
        internal const int UTC0430 = 0x3F4800;
        internal const int UTC0400 = 0x384000;
        internal const int UTC0330 = 0x313800;
        internal const int UTC0300 = 0x2A3000;
        internal const int UTC0200 = 0x1C2000;
        internal const int UTC0100 = 0xE1000;
        internal const int UTC0000 = 0x0;

        /// <summary>
        /// Negative offsets wrap below DSTModifier, for example UTC_0100 = 0x10000000 - 0xE1000 =
        /// 0xFF1F000. The smallest, UTC_1200 = 0xF574000, still lies far above the largest positive
        /// offset, 0xC4E000, so the two ranges never meet.
        /// </summary>
        internal const int UTC_0100 = DSTModifier - UTC0100;
        internal const int UTC_0200 = DSTModifier - UTC0200;
        /// <summary>
        /// No UTC0230 constant exists, so the 2:30 magnitude, 2.5 x 0xE1000 = 0x232800, is written
        /// inline.
        /// </summary>
        internal const int UTC_0230 = DSTModifier - 0x232800;
        internal const int UTC_0300 = DSTModifier - UTC0300;
        internal const int UTC_0330 = DSTModifier - UTC0330;
        internal const int UTC_0400 = DSTModifier - UTC0400;
        internal const int UTC_0430 = DSTModifier - UTC0430;
        internal const int UTC_0500 = DSTModifier - UTC0500;
        internal const int UTC_0600 = DSTModifier - UTC0600;
        internal const int UTC_0700 = DSTModifier - UTC0700;
        internal const int UTC_0800 = DSTModifier - UTC0800;
        internal const int UTC_0900 = DSTModifier - UTC0900;
        internal const int UTC_0930 = DSTModifier - UTC0930;
        internal const int UTC_1000 = DSTModifier - UTC1000;
        internal const int UTC_1100 = DSTModifier - UTC1100;
        internal const int UTC_1200 = DSTModifier - UTC1200;
    }

    internal enum TimeZones
    {
        /// <summary>
        /// Both stay negative, while every offset-based value is zero or above, so neither can
        /// match a packed zone.
        /// </summary>
        None = -1,
        Local = -2,

        UTC = TimeZoneConstants.UTC0000,

        HST = TimeZoneConstants.UTC_1000 + 1,
        AKST = TimeZoneConstants.UTC_0900 + 1,
        PST = TimeZoneConstants.UTC_0800 + 1,
        MST = TimeZoneConstants.UTC_0700 + 1,
        CST = TimeZoneConstants.UTC_0600 + 1,
        EST = TimeZoneConstants.UTC_0500 + 1,
        AST = TimeZoneConstants.UTC_0400 + 1,
        NST = TimeZoneConstants.UTC_0330 + 1,

        /// <summary>
        /// Zones sharing an offset differ only in the low-byte suffix: GMT is 1 and WET is 2 on
        /// offset zero, while UTC alone keeps suffix 0.
        /// </summary>
        GMT = TimeZoneConstants.UTC0000 + 1,
        WET = TimeZoneConstants.UTC0000 + 2,
        CET = TimeZoneConstants.UTC0100 + 1,
        EET = TimeZoneConstants.UTC0200 + 1,
        MSK = TimeZoneConstants.UTC0300 + 1,

        AWST = TimeZoneConstants.UTC0800 + 1,
        ACST = TimeZoneConstants.UTC0930 + 1,
        AEST = TimeZoneConstants.UTC1000 + 1,

        /// <summary>
        /// Each summer-time zone takes the offset one hour ahead of its standard zone and ORs in
        /// DSTModifier, which sets that bit because every offset is below 0x10000000. For example,
        /// PDT = (0xF9D9000 | 0x10000000) + 1 = 0x1F9D9001, while PST on UTC_0800 stays at
        /// 0xF8F8001.
        /// </summary>
        AKDT = (TimeZoneConstants.UTC_0800 | TimeZoneConstants.DSTModifier) + 1,
        PDT = (TimeZoneConstants.UTC_0700 | TimeZoneConstants.DSTModifier) + 1,
        MDT = (TimeZoneConstants.UTC_0600 | TimeZoneConstants.DSTModifier) + 1,
        CDT = (TimeZoneConstants.UTC_0500 | TimeZoneConstants.DSTModifier) + 1,
        EDT = (TimeZoneConstants.UTC_0400 | TimeZoneConstants.DSTModifier) + 1,
        ADT = (TimeZoneConstants.UTC_0300 | TimeZoneConstants.DSTModifier) + 1,
        NDT = (TimeZoneConstants.UTC_0230 | TimeZoneConstants.DSTModifier) + 1,

        /// <summary>
        /// BST, WEST and IST share both the offset and the marker bit, so suffixes 1, 2 and 3 keep
        /// them distinct.
        /// </summary>
        BST = (TimeZoneConstants.UTC0100 | TimeZoneConstants.DSTModifier) + 1,
        WEST = (TimeZoneConstants.UTC0100 | TimeZoneConstants.DSTModifier) + 2,
        IST = (TimeZoneConstants.UTC0100 | TimeZoneConstants.DSTModifier) + 3,
        CEST = (TimeZoneConstants.UTC0200 | TimeZoneConstants.DSTModifier) + 1,
        EEST = (TimeZoneConstants.UTC0300 | TimeZoneConstants.DSTModifier) + 1,
        MSD = (TimeZoneConstants.UTC0400 | TimeZoneConstants.DSTModifier) + 1,

        AWDT = (TimeZoneConstants.UTC0900 | TimeZoneConstants.DSTModifier) + 1,
        ACDT = (TimeZoneConstants.UTC1030 | TimeZoneConstants.DSTModifier) + 1,
        AEDT = (TimeZoneConstants.UTC1100 | TimeZoneConstants.DSTModifier) + 1
    }

}
