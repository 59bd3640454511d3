namespace VelleNix.Configuration
{
    using System;

    /// <summary>
    /// Defines the Time zone constants as used in the Communication DLL.
    /// </summary>
    internal static class TimeZoneConstants
    {
        //DST
        internal const Int32 DSTModifier = 0x10000000;

        //UTC
        internal const Int32 UTC0000 = 0x0;
        /// <summary>
        /// Offsets are stored as seconds times 256, so the low byte is zero: one hour is 3600 × 256
        /// = 921600 = 0x000E1000. TimeZones adds 1, 2 or 3 in that low byte to tell apart zones
        /// with the same offset, such as GMT and WET. That index must stay below 256 to keep out of
        /// the offset bits.
        /// </summary>
        internal const Int32 UTC0100 = 0x000E1000;
        internal const Int32 UTC0200 = 0x001C2000;
        internal const Int32 UTC0300 = 0x002A3000;
        /// <summary>
        /// Half-hour example: 3:30 is 12600 s, and 12600 × 256 = 3225600 = 0x00313800.
        /// </summary>
        internal const Int32 UTC0330 = 0x00313800;
        internal const Int32 UTC0400 = 0x00384000;
        internal const Int32 UTC0430 = 0x003F4800;
        internal const Int32 UTC0500 = 0x00465000;
        internal const Int32 UTC0530 = 0x004D5800;
        /// <summary>
        /// Quarter-hour example: 5:45 is 20700 s, and 20700 × 256 = 0x0050DC00.
        /// </summary>
        internal const Int32 UTC0545 = 0x0050DC00;
        internal const Int32 UTC0600 = 0x00546000;
        internal const Int32 UTC0630 = 0x005B6800;
        internal const Int32 UTC0700 = 0x00627000;
        internal const Int32 UTC0800 = 0x00708000;
        internal const Int32 UTC0845 = 0x007B0C00;
        internal const Int32 UTC0900 = 0x007E9000;
        internal const Int32 UTC0930 = 0x00859800;
        internal const Int32 UTC0945 = 0x00891C00;
        internal const Int32 UTC1000 = 0x008CA000;
        internal const Int32 UTC1030 = 0x0093A800;
        internal const Int32 UTC1100 = 0x009AB000;
        internal const Int32 UTC1130 = 0x00A1B800;
        internal const Int32 UTC1200 = 0x00A8C000;
        internal const Int32 UTC1245 = 0x00B34C00;
        internal const Int32 UTC1300 = 0x00B6D000;
        internal const Int32 UTC1345 = 0x00C15C00;
        /// <summary>
        /// Largest positive offset: 14:00 is 50400 × 256 = 0x00C4E000. That is far below the
        /// smallest negative encoding, 0x0F574000, so the two ranges never overlap.
        /// </summary>
        internal const Int32 UTC1400 = 0x00C4E000;

        /// <summary>
        /// Negative offsets are 28-bit two's complement, 0x10000000 minus the positive form: for
        /// -1:00, 0x10000000 - 0x000E1000 = 0x0FF1F000. Every encoding stays under 0x10000000, so
        /// bit 28 is clear and adding DSTModifier sets it without a carry into the offset.
        /// </summary>
        internal const Int32 UTC_0100 = 0x0FF1F000;
        internal const Int32 UTC_0200 = 0x0FE3E000;
        /// <summary>
        /// Daylight zones store the daylight offset itself, so NDT is built on -2:30 while NST uses
        /// -3:30.
        /// </summary>
        internal const Int32 UTC_0230 = 0x0FDCD800;
        internal const Int32 UTC_0300 = 0x0FD5D000;
        internal const Int32 UTC_0330 = 0x0FCEC800;
        internal const Int32 UTC_0400 = 0x0FC7C000;
        internal const Int32 UTC_0430 = 0x0FC0B800;
        internal const Int32 UTC_0500 = 0x0FB9B000;
        internal const Int32 UTC_0600 = 0x0FABA000;
        /// <summary>
        /// PDT is UTC_0700 + DSTModifier + 1 = 0x0F9D9000 + 0x10000000 + 1 = 0x1F9D9001.
        /// </summary>
        internal const Int32 UTC_0700 = 0x0F9D9000;
        internal const Int32 UTC_0800 = 0x0F8F8000;
        internal const Int32 UTC_0900 = 0x0F817000;
        internal const Int32 UTC_0930 = 0x0F7A6800;
        internal const Int32 UTC_1000 = 0x0F736000;
        internal const Int32 UTC_1100 = 0x0F655000;
        /// <summary>
        /// Smallest value: -12:00 is 0x10000000 - 0x00A8C000 = 0x0F574000. Even with DSTModifier
        /// added, encoded zones stay within 0 to 0x1FFFFFFF, so the negative TimeZones.None (-1)
        /// and Local (-2) never collide with one.
        /// </summary>
        internal const Int32 UTC_1200 = 0x0F574000;
    }

    /// <summary>
    /// Determines the Logger's behavior in respect to time-stamps
    /// Challenger utilizes non-standard offsets for time zones.
    /// These offsets describe LOCAL offsets from UTC, rather than the GLOBAL offset relative to UTC.
    /// True UTC is represented by a local offset of 0.
    /// </summary>
    internal enum TimeZones
    {
        /// <summary>
        /// No time zone selected. All readings start at 0 seconds.
        /// </summary>
        None = -0x01,
        /// <summary>
        /// Use the locally configured computer time and time zone.
        /// </summary>
        Local = -0x02,
        /// <summary>
        /// LOCAL OFFSET = 0 FROM UTC. GLOBAL OFFSET = 0 FROM UTC
        /// </summary>
        UTC = 0x0,
        /// <summary>
        /// LOCAL OFFSET = -10.00 FROM UTC. GLOBAL OFFSET = -10.00 FROM UTC. 
        /// </summary>
        HST = TimeZoneConstants.UTC_1000 + 1,
        /// <summary>
        /// LOCAL OFFSET = -09.00 FROM UTC. GLOBAL OFFSET = -09.00 FROM UTC.
        /// </summary>
        AKST = TimeZoneConstants.UTC_0900 + 1,
        /// <summary>
        /// LOCAL OFFSET = -08.00 FROM UTC. GLOBAL OFFSET = -08.00 FROM UTC.
        /// </summary>
        PST = TimeZoneConstants.UTC_0800 + 1,
        /// <summary>
        /// LOCAL OFFSET = -07.00 FROM UTC. GLOBAL OFFSET = -07.00 FROM UTC.
        /// </summary>
        MST = TimeZoneConstants.UTC_0700 + 1,
        /// <summary>
        /// LOCAL OFFSET = -06.00 FROM UTC. GLOBAL OFFSET = -06.00 FROM UTC.
        /// </summary>
        CST = TimeZoneConstants.UTC_0600 + 1,
        /// <summary>
        /// LOCAL OFFSET = -05.00 FROM UTC. GLOBAL OFFSET = -05.00 FROM UTC.
        /// </summary>
        EST = TimeZoneConstants.UTC_0500 + 1,
        /// <summary>
        /// LOCAL OFFSET = -04.00 FROM UTC. GLOBAL OFFSET = -04.00 FROM UTC.
        /// </summary>
        AST = TimeZoneConstants.UTC_0400 + 1,
        /// <summary>
        /// LOCAL OFFSET = -03.30 FROM UTC. GLOBAL OFFSET = -03.30 FROM UTC.
        /// </summary>
        NST = TimeZoneConstants.UTC_0330 + 1,
        /// <summary>
        /// LOCAL OFFSET = 0.00 FROM UTC. GLOBAL OFFSET = 0.00 FROM UTC.
        /// </summary>
        GMT = TimeZoneConstants.UTC0000 + 1,
        /// <summary>
        /// LOCAL OFFSET = 0.00 FROM UTC. GLOBAL OFFSET = 0.00 FROM UTC.
        /// </summary>
        WET = TimeZoneConstants.UTC0000 + 2,
        /// <summary>
        /// LOCAL OFFSET = +1.00 FROM UTC. GLOBAL OFFSET = +1.00 FROM UTC.
        /// </summary>
        CET = TimeZoneConstants.UTC0100 + 1,
        /// <summary>
        /// LOCAL OFFSET = +2.00 FROM UTC. GLOBAL OFFSET = +2.00 FROM UTC.
        /// </summary>
        EET = TimeZoneConstants.UTC0200 + 1,
        /// <summary>
        /// LOCAL OFFSET = +3.00 FROM UTC. GLOBAL OFFSET = +3.00 FROM UTC.
        /// </summary>
        MSK = TimeZoneConstants.UTC0300 + 1,
        /// <summary>
        /// LOCAL OFFSET = +8.00 FROM UTC. GLOBAL OFFSET = +8.00 FROM UTC.
        /// </summary>
        AWST = TimeZoneConstants.UTC0800 + 1,
        /// <summary>
        /// LOCAL OFFSET = +9.30 FROM UTC. GLOBAL OFFSET = +9.30 FROM UTC.
        /// </summary>
        ACST = TimeZoneConstants.UTC0930 + 1,
        /// <summary>
        /// LOCAL OFFSET = +10.00 FROM UTC. GLOBAL OFFSET = +10.00 FROM UTC.
        /// </summary>
        AEST = TimeZoneConstants.UTC1000 + 1,
        /// <summary>
        /// LOCAL OFFSET = -08.00 FROM UTC. GLOBAL OFFSET = -08.00 FROM UTC. 
        /// </summary>
        AKDT = (TimeZoneConstants.UTC_0800 + TimeZoneConstants.DSTModifier + 1),
        /// <summary>
        /// LOCAL OFFSET = -07.00 FROM UTC. GLOBAL OFFSET = -07.00 FROM UTC.
        /// </summary>
        PDT = (TimeZoneConstants.UTC_0700 + TimeZoneConstants.DSTModifier + 1),
        /// <summary>
        /// LOCAL OFFSET = -06.00 FROM UTC. GLOBAL OFFSET = -06.00 FROM UTC.
        /// </summary>
        MDT = (TimeZoneConstants.UTC_0600 + TimeZoneConstants.DSTModifier + 1),
        /// <summary>
        /// LOCAL OFFSET = -05.00 FROM UTC. GLOBAL OFFSET = -05.00 FROM UTC.
        /// </summary>
        CDT = (TimeZoneConstants.UTC_0500 + TimeZoneConstants.DSTModifier + 1),
        /// <summary>
        /// LOCAL OFFSET = -04.00 FROM UTC. GLOBAL OFFSET = -04.00 FROM UTC.
        /// </summary>
        EDT = (TimeZoneConstants.UTC_0400 + TimeZoneConstants.DSTModifier + 1),
        /// <summary>
        /// LOCAL OFFSET = -03.00 FROM UTC. GLOBAL OFFSET = -03.00 FROM UTC.
        /// </summary>
        ADT = (TimeZoneConstants.UTC_0300 + TimeZoneConstants.DSTModifier + 1),
        /// <summary>
        /// LOCAL OFFSET = -02.30 FROM UTC. GLOBAL OFFSET = -02.30 FROM UTC.
        /// </summary>
        NDT = (TimeZoneConstants.UTC_0230 + TimeZoneConstants.DSTModifier + 1),
        /// <summary>
        /// LOCAL OFFSET = +1.00 FROM UTC. GLOBAL OFFSET = +1.00 FROM UTC.
        /// </summary>
        BST = (TimeZoneConstants.UTC0100 + TimeZoneConstants.DSTModifier + 1),
        /// <summary>
        /// LOCAL OFFSET = +1.00 FROM UTC. GLOBAL OFFSET = +1.00 FROM UTC.
        /// </summary>
        WEST = (TimeZoneConstants.UTC0100 + TimeZoneConstants.DSTModifier + 2),
        /// <summary>
        /// LOCAL OFFSET = +1.00 FROM UTC. GLOBAL OFFSET = +1.00 FROM UTC.
        /// </summary>
        IST = (TimeZoneConstants.UTC0100 + TimeZoneConstants.DSTModifier + 3),
        /// <summary>
        /// LOCAL OFFSET = +2.00 FROM UTC. GLOBAL OFFSET = +2.00 FROM UTC.
        /// </summary>
        CEST = (TimeZoneConstants.UTC0200 + TimeZoneConstants.DSTModifier + 1),
        /// <summary>
        /// LOCAL OFFSET = +3.00 FROM UTC. GLOBAL OFFSET = +3.00 FROM UTC.
        /// </summary>
        EEST = (TimeZoneConstants.UTC0300 + TimeZoneConstants.DSTModifier + 1),
        /// <summary>
        /// LOCAL OFFSET = +4.00 FROM UTC. GLOBAL OFFSET = +4.00 FROM UTC.
        /// </summary>
        MSD = (TimeZoneConstants.UTC0400 + TimeZoneConstants.DSTModifier + 1),
        /// <summary>
        /// LOCAL OFFSET = +9.00 FROM UTC. GLOBAL OFFSET = +9.00 FROM UTC.
        /// </summary>
        AWDT = (TimeZoneConstants.UTC0900 + TimeZoneConstants.DSTModifier + 1),
        /// <summary>
        /// LOCAL OFFSET = +10.30 FROM UTC. GLOBAL OFFSET = +10.30 FROM UTC.
        /// </summary>
        ACDT = (TimeZoneConstants.UTC1030 + TimeZoneConstants.DSTModifier + 1),
        /// <summary>
        /// LOCAL OFFSET = +11.00 FROM UTC. GLOBAL OFFSET = +11.00 FROM UTC.
        /// </summary>
        AEDT = (TimeZoneConstants.UTC1100 + TimeZoneConstants.DSTModifier + 1),
    }
}
