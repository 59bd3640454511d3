/*
 * Time zones are encoded as integers that combine a UTC offset field, an optional daylight-saving
 * flag and a low-byte index. TimeZoneConstants supplies the offsets, each a multiple of 256 (one
 * hour is 921600, that is 3600 × 256), so the low 8 bits stay free for the | 1, | 2 and | 3
 * suffixes that tell apart zones sharing an offset. Daylight zones OR DSTModifier onto their
 * summer offset.
 */
using VelleNix.Properties;
using MTCommon;

namespace VelleNix.Configuration
{
    internal enum TimeZones
    {
        /// <summary>
        /// None and Local are negative, so they can never equal an encoded zone, since every
        /// encoded value here is positive.
        /// </summary>
        None = -1,
        Local = -2,
        /// <summary>
        /// Greenwich Mean Time
        /// </summary>
        UTC = 0,
        HST = TimeZoneConstants.UTC_1000 | 1,
        AKST = TimeZoneConstants.UTC_0900 | 1,
        PST = TimeZoneConstants.UTC_0800 | 1,
        MST = TimeZoneConstants.UTC_0700 | 1,
        CST = TimeZoneConstants.UTC_0600 | 1,
        EST = TimeZoneConstants.UTC_0500 | 1,
        AST = TimeZoneConstants.UTC_0400 | 1,
        NST = TimeZoneConstants.UTC_0330 | 1,
        /// <summary>
        /// GMT is 1 and WET is 2, both with a zero offset field; UTC alone is 0, so it stays
        /// distinct from both.
        /// </summary>
        GMT = TimeZoneConstants.UTC0000 | 1,
        WET = TimeZoneConstants.UTC0000 | 2,
        CET = TimeZoneConstants.UTC0100 | 1,
        EET = TimeZoneConstants.UTC0200 | 1,
        MSK = TimeZoneConstants.UTC0300 | 1,
        AWST = TimeZoneConstants.UTC0800 | 1,
        ACST = TimeZoneConstants.UTC0930 | 1,
        AEST = TimeZoneConstants.UTC1000 | 1,
        /// <summary>
        /// Daylight entries carry the summer offset, one hour east of the matching standard zone
        /// (PDT uses UTC_0700 where PST uses UTC_0800), plus DSTModifier. For example, UTC_0700 is
        /// 261984256; ORing in 268435456 and 1 gives PDT = 530419713, and because the flag bit is
        /// clear in every offset the OR acts as addition.
        /// </summary>
        AKDT = TimeZoneConstants.DSTModifier | TimeZoneConstants.UTC_0800 | 1,
        PDT = TimeZoneConstants.DSTModifier | TimeZoneConstants.UTC_0700 | 1,
        MDT = TimeZoneConstants.DSTModifier | TimeZoneConstants.UTC_0600 | 1,
        CDT = TimeZoneConstants.DSTModifier | TimeZoneConstants.UTC_0500 | 1,
        EDT = TimeZoneConstants.DSTModifier | TimeZoneConstants.UTC_0400 | 1,
        ADT = TimeZoneConstants.DSTModifier | TimeZoneConstants.UTC_0300 | 1,
        NDT = TimeZoneConstants.DSTModifier | TimeZoneConstants.UTC_0230 | 1,
        /// <summary>
        /// BST, WEST and IST share the +01:00 daylight field and differ only in the low byte, 1 to
        /// 3.
        /// </summary>
        BST = TimeZoneConstants.DSTModifier | TimeZoneConstants.UTC0100 | 1,
        WEST = TimeZoneConstants.DSTModifier | TimeZoneConstants.UTC0100 | 2,
        IST = TimeZoneConstants.DSTModifier | TimeZoneConstants.UTC0100 | 3,
        CEST = TimeZoneConstants.DSTModifier | TimeZoneConstants.UTC0200 | 1,
        EEST = TimeZoneConstants.DSTModifier | TimeZoneConstants.UTC0300 | 1,
        MSD = TimeZoneConstants.DSTModifier | TimeZoneConstants.UTC0400 | 1,
        AWDT = TimeZoneConstants.DSTModifier | TimeZoneConstants.UTC0900 | 1,
        ACDT = TimeZoneConstants.DSTModifier | TimeZoneConstants.UTC1030 | 1,
        AEDT = TimeZoneConstants.DSTModifier | TimeZoneConstants.UTC1100 | 1
    }

    /// <summary>
    /// Positive offsets are hours × 921600; for +05:45 that is 5.75 × 921600 = 5299200.
    /// </summary>
    static class TimeZoneConstants
    {
        internal const int UTC0000 = 0; //0000 -> +00:00
        internal const int UTC0100 = 921600; //0100 -> +01:00
        internal const int UTC0200 = 1843200; //0200 -> +02:00
        internal const int UTC0300 = 2764800; //0300 -> +03:00
        internal const int UTC0330 = 3225600; //0330 -> +03:30
        internal const int UTC0400 = 3686400; //0400 -> +04:00
        internal const int UTC0430 = 4147200; //0430 -> +04:30
        internal const int UTC0500 = 4608000; //0500 -> +05:00
        internal const int UTC0530 = 5068800; //0530 -> +05:30
        internal const int UTC0545 = 5299200; //0545 -> +05:45
        internal const int UTC0600 = 5529600; //0600 -> +06:00
        internal const int UTC0630 = 5990400; //0630 -> +06:30
        internal const int UTC0700 = 6451200; //0700 -> +07:00
        internal const int UTC0800 = 7372800; //0800 -> +08:00
        internal const int UTC0845 = 8064000; //0845 -> +08:45
        internal const int UTC0900 = 8294400; //0900 -> +09:00
        internal const int UTC0930 = 8755200; //0930 -> +09:30
        internal const int UTC0945 = 8985600; //0945 -> +09:45
        internal const int UTC1000 = 9216000; //1000 -> +10:00
        internal const int UTC1030 = 9676800; //1030 -> +10:30
        internal const int UTC1100 = 10137600; //1100 -> +11:00
        internal const int UTC1130 = 10598400; //1130 -> +11:30
        internal const int UTC1200 = 11059200; //1200 -> +12:00
        internal const int UTC1245 = 11750400; //1245 -> +12:45
        internal const int UTC1300 = 11980800; //1300 -> +13:00
        internal const int UTC1345 = 12672000; //1345 -> +13:45
        internal const int UTC1400 = 12902400; //1400 -> +14:00

        /// <summary>
        /// Negative offsets are 268435456 minus the magnitude: -01:00 is 268435456 − 921600 =
        /// 267513856, so adding UTC0100 back gives exactly DSTModifier, and every negative offset
        /// stays below that bit.
        /// </summary>
        internal const int UTC_0100 = 267513856;  //-0100 -> -01:00
        /// <summary>
        /// Whole-hour negatives are chained by subtracting one hour from the previous one, so
        /// UTC_1200 = 267513856 − 11 × 921600 = 257376256; half-hour ones such as UTC_0230 are
        /// written out directly.
        /// </summary>
        internal const int UTC_0200 = UTC_0100 - UTC0100; //-0200 -> -02:00
        internal const int UTC_0230 = 266131456;  //-0230 -> -02:30
        internal const int UTC_0300 = UTC_0200 - UTC0100; //-0300 -> -03:00
        internal const int UTC_0330 = 265209856; //-0330 -> -03:30
        internal const int UTC_0400 = UTC_0300 - UTC0100; //-0400 -> -04:00
        internal const int UTC_0430 = 264288256; //-0430 -> -04:30
        internal const int UTC_0500 = UTC_0400 - UTC0100;  //-0500 -> -05:00
        internal const int UTC_0600 = UTC_0500 - UTC0100; //-0600 -> -06:00
        internal const int UTC_0700 = UTC_0600 - UTC0100; //-0700 -> -07:00
        internal const int UTC_0800 = UTC_0700 - UTC0100; //-0800 -> -08:00
        internal const int UTC_0900 = UTC_0800 - UTC0100; //-0900 -> -09:00
        internal const int UTC_0930 = 259680256; //-0930 -> -09:30
        internal const int UTC_1000 = UTC_0900 - UTC0100; //-1000 -> -10:00
        internal const int UTC_1100 = UTC_1000 - UTC0100; //-1100 -> -11:00
        internal const int UTC_1200 = UTC_1100 - UTC0100; //-1200 -> -12:00

        /// <summary>
        /// This is bit 28, above every offset field (the largest, UTC1400, is 12902400), so ORing
        /// it into a zone never disturbs the offset or the low-byte index.
        /// </summary>
        internal const int DSTModifier = unchecked((int)0x10000000); //Daylight Savings Modifier
    }
}
