/*
 * Converts time zones between the local zone's id, members of the TimeZones enum and an integer
 * code that packs a UTC offset in seconds, a daylight flag and a one-byte index, and builds a
 * TimeZoneInfo record from any of them. ReadTimeZoneByBias packs the three values into a code. The
 * private ReadTimeZone overloads unpack a code and look up its full name in zoneNames.
 * ReadTimeZoneByWindowsName sends the local zone id through windowsZones to a full name, then to
 * an enum member; ReadTimeZoneByKey parses a '|'-separated key. Both tables are private, filled
 * once by the static constructor and only read after that.
 */
using VelleNix.Configuration;
using System;
using System.Collections.Generic;
using TimeZoneInfo = VelleNix.Configuration.TimeZoneInfo;

namespace VelleNix
{
    /// <summary>
    /// Time Zone Information Class
    /// </summary>
	internal static class MTTimeZone
    {
        static MTTimeZone()
        {
            // Full display names for indexed enum members. ReadTimeZone leaves an indexed zone
            // undefined unless its member is listed here. ReadTimeZoneByWindowsName searches the
            // values in reverse, and because they are all distinct, at most one member can match a
            // name.
            zoneNames = new Dictionary<TimeZones, string>
            {
                { TimeZones.HST, "Hawaiian Standard Time" },
                { TimeZones.AKST, "Alaskan Standard Time" },
                { TimeZones.PST, "Pacific Standard Time" },
                { TimeZones.MST, "Mountain Standard Time" },
                { TimeZones.CST, "Central Standard Time" },
                { TimeZones.EST, "Eastern Standard Time" },
                { TimeZones.AST, "Atlantic Standard Time" },
                { TimeZones.NST, "Newfoundland Standard Time" },
                { TimeZones.GMT, "Greenwich Mean Time" },
                { TimeZones.WET, "Western European Time" },
                { TimeZones.CET, "Central European Time" },
                { TimeZones.EET, "Eastern European Time" },
                { TimeZones.MSK, "Moscow Time" },
                { TimeZones.AWST, "Australian Western Standard Time" },
                { TimeZones.ACST, "Australian Central Standard Time" },
                { TimeZones.AEST, "Australian Eastern Standard Time" },
                { TimeZones.AKDT, "Alaskan Daylight Time" },
                { TimeZones.PDT, "Pacific Daylight Time" },
                { TimeZones.MDT, "Mountain Daylight Time" },
                { TimeZones.CDT, "Central Daylight Time" },
                { TimeZones.EDT, "Eastern Daylight Time" },
                { TimeZones.ADT, "Atlantic Daylight Time" },
                { TimeZones.NDT, "Newfoundland Daylight Time" },
                { TimeZones.BST, "British Summer Time" },
                { TimeZones.WEST, "Western European Summer Time" },
                { TimeZones.IST, "India Standard Time" },
                { TimeZones.CEST, "Central European Summer Time" },
                { TimeZones.EEST, "Eastern European Summer Time" },
                { TimeZones.MSD, "Moscow Daylight Time" },
                { TimeZones.AWDT, "Australian Western Daylight Time" },
                { TimeZones.ACDT, "Australian Central Daylight Time" },
                { TimeZones.AEDT, "Australian Eastern Daylight Time" }
            };

            // Keyed by the local zone's Id, compared ordinally and case-sensitively. The
            // collection initializer calls Add, so a duplicate key would throw while the type
            // initializes, and every member of the class would then fail. An empty DaylightName
            // means the standard name is used all year.
            windowsZones = new Dictionary<string, ZoneNames>
            {
                { "Local", new ZoneNames { StandardName = "Local", DaylightName = "Local" } },
                { "None", new ZoneNames { StandardName = "Undefined", DaylightName = "Undefined" } },
                { "HST", new ZoneNames { StandardName = "Hawaiian Standard Time", DaylightName = string.Empty } },
                { "AKST", new ZoneNames { StandardName = "Alaskan Standard Time", DaylightName = "Alaskan Daylight Time" } },
                { "MST", new ZoneNames { StandardName = "Mountain Standard Time", DaylightName = string.Empty } },
                { "CST", new ZoneNames { StandardName = "Central Standard Time", DaylightName = string.Empty } },
                { "PST", new ZoneNames { StandardName = "Pacific Standard Time", DaylightName = "Pacific Daylight Time" } },
                { "AKDT", new ZoneNames { StandardName = "Alaskan Daylight Time", DaylightName = string.Empty } },
                { "MDT", new ZoneNames { StandardName = "Mountain Daylight Time", DaylightName = "Mountain Standard Time" } },
                { "Atlantic Standard Time", new ZoneNames { StandardName = "Atlantic Standard Time", DaylightName = "Atlantic Daylight Time" } },
                { "EST", new ZoneNames { StandardName = "Eastern Standard Time", DaylightName = "Eastern Daylight Time" } },
                { "AST", new ZoneNames { StandardName = "Atlantic Standard Time", DaylightName = "Atlantic Daylight Time" } },
                { "NST", new ZoneNames { StandardName = "Newfoundland Standard Time", DaylightName = string.Empty } },
                { "BST", new ZoneNames { StandardName = "British Summer Time", DaylightName = string.Empty } },
                { "IST", new ZoneNames { StandardName = "India Standard Time", DaylightName = string.Empty } },
                { "CEST", new ZoneNames { StandardName = "Central European Summer Time", DaylightName = "Central European Summer Time" } },
                { "EEST", new ZoneNames { StandardName = "Eastern European Summer Time", DaylightName = "Eastern European Summer Time" } },
                { "GMT", new ZoneNames { StandardName = "Greenwich Mean Time", DaylightName = string.Empty } },
                { "WET", new ZoneNames { StandardName = "Western European Time", DaylightName = "Western European Summer Time" } },
                { "WEST", new ZoneNames { StandardName = "Western European Summer Time", DaylightName = "Western European Summer Time" } },
                { "CET", new ZoneNames { StandardName = "Central European Time", DaylightName = "Central European Summer Time" } },
                { "EET", new ZoneNames { StandardName = "Eastern European Time", DaylightName = "Eastern European Summer Time" } },
                { "EDT", new ZoneNames { StandardName = "Eastern Daylight Time", DaylightName = string.Empty } },
                { "Central Standard Time", new ZoneNames { StandardName = "Central Standard Time", DaylightName = "Central Daylight Time" } },
                { "NDT", new ZoneNames { StandardName = "Newfoundland Daylight Time", DaylightName = string.Empty } },
                { "MSK", new ZoneNames { StandardName = "Moscow Time", DaylightName = string.Empty } },
                { "MSD", new ZoneNames { StandardName = "Moscow Daylight Time", DaylightName = string.Empty } },
                { "AWST", new ZoneNames { StandardName = "Australian Western Standard Time", DaylightName = string.Empty } },
                { "AWDT", new ZoneNames { StandardName = "Australian Western Daylight Time", DaylightName = "Australian Western Daylight Time" } },
                { "ACST", new ZoneNames { StandardName = "Australian Central Standard Time", DaylightName = "Australian Central Daylight Time" } },
                { "Australian Western Standard Time", new ZoneNames { StandardName = "Australian Western Standard Time", DaylightName = "Australian Western Daylight Time" } },
                { "Eastern Standard Time", new ZoneNames { StandardName = "Eastern Standard Time", DaylightName = "Eastern Daylight Time" } },
                { "AEDT", new ZoneNames { StandardName = "Australian Eastern Daylight Time", DaylightName = "Australian Eastern Daylight Time" } },
                { "GMT-12:00", new ZoneNames { StandardName = "GMT-12:00", DaylightName = "GMT-12:00" } },
                { "NT-11211", new ZoneNames { StandardName = "Niue Time", DaylightName = "Niue Time" } },
                { "HST-1010", new ZoneNames { StandardName = "Hawaii-Aleutian Standard Time", DaylightName = string.Empty } },
                { "GMT-0911", new ZoneNames { StandardName = "GMT-09:00", DaylightName = "GMT-09:00" } },
                { "GMT-0813", new ZoneNames { StandardName = "GMT-08:00", DaylightName = "GMT-08:00" } },
                { "HOE-072007", new ZoneNames { StandardName = "Central Mountain Time", DaylightName = string.Empty } },
                { "GMT-070006", new ZoneNames { StandardName = "Mountain Time", DaylightName = "Mountain Time" } },
                { "GMT-0512", new ZoneNames { StandardName = "CDT", DaylightName = string.Empty } },
                { "GMT-0513", new ZoneNames { StandardName = "US Eastern Time", DaylightName = string.Empty } },
                { "GMT-0500", new ZoneNames { StandardName = "Colombia Time", DaylightName = string.Empty } },
                { "GMT-04144313", new ZoneNames { StandardName = "Chile Time", DaylightName = "Chile Time" } },
                { "HON-04303230", new ZoneNames { StandardName = "Chile Time", DaylightName = "Chile Time" } },
                { "SRST-0330", new ZoneNames { StandardName = "Suriname Time", DaylightName = "Suriname Time" } },
                { "GMT-0330", new ZoneNames { StandardName = "Newfoundland Standard Time", DaylightName = "Newfoundland Daylight Time" } },
                { "BRST-0300", new ZoneNames { StandardName = "Brasilia Time", DaylightName = string.Empty } },
                { "GMT-0200", new ZoneNames { StandardName = "Uruguay Time", DaylightName = string.Empty } },
                { "GMT-0100", new ZoneNames { StandardName = "Cape Verde Time", DaylightName = string.Empty } },
                { "GMT+0000", new ZoneNames { StandardName = "GMT+00:00", DaylightName = "GMT+00:00" } },
                { "GMT+0001", new ZoneNames { StandardName = "Western European Time", DaylightName = "Western European Summer Time" } },
                { "WAT1102", new ZoneNames { StandardName = "West Africa Time", DaylightName = string.Empty } },
                { "CAT1200", new ZoneNames { StandardName = "Central Africa Time", DaylightName = "Central Africa Time" } },
                { "EAT1300", new ZoneNames { StandardName = "East Africa Time", DaylightName = string.Empty } },
                { "AST1100", new ZoneNames { StandardName = "Arabia Standard Time", DaylightName = string.Empty } },
                { "Mountain Standard Time", new ZoneNames { StandardName = "Mountain Standard Time", DaylightName = "Mountain Daylight Time" } },
                { "SAST1300", new ZoneNames { StandardName = "South Africa Standard Time", DaylightName = string.Empty } },
                { "AST1102", new ZoneNames { StandardName = "Arabia Standard Time", DaylightName = "Arabia Standard Time" } },
                { "IST0523", new ZoneNames { StandardName = "India Standard Time", DaylightName = "India Standard Time" } },
                { "BTT0600", new ZoneNames { StandardName = "Bhutan Time", DaylightName = string.Empty } },
                { "GMT07338579", new ZoneNames { StandardName = "MT+07:00", DaylightName = "MT+07:00" } },
                { "Newfoundland Standard Time", new ZoneNames { StandardName = "Newfoundland Standard Time", DaylightName = "Newfoundland Daylight Time" } },
                { "GMT10273075", new ZoneNames { StandardName = "Lord Howe Standard Time", DaylightName = "Lord Howe Daylight Time" } },
                { "GMT10422625", new ZoneNames { StandardName = "Lord Howe Standard Time", DaylightName = "Lord Howe Daylight Time" } },
                { "GMT1039", new ZoneNames { StandardName = "GMT+10:39", DaylightName = "GMT+10:39" } },
                { "Pacific Standard Time", new ZoneNames { StandardName = "Pacific Standard Time", DaylightName = "Pacific Daylight Time" } },
                { "NZST0012", new ZoneNames { StandardName = "New Zealand Standard Time", DaylightName = "New Zealand Daylight Saving Time" } },
                { "NZST0014", new ZoneNames { StandardName = "New Zealand Standard Time", DaylightName = string.Empty } },
                { "TOT0013", new ZoneNames { StandardName = "Tonga Time", DaylightName = "Tonga Time" } },
                { "LINT1400", new ZoneNames { StandardName = "Line Islands Time", DaylightName = "Line Islands Time" } },
                { "CDT", new ZoneNames { StandardName = "Central Daylight Time", DaylightName = "Central Standard Time" } },
                { "ADT", new ZoneNames { StandardName = "Atlantic Daylight Time", DaylightName = string.Empty } },
                { "ACDT", new ZoneNames { StandardName = "Australian Central Daylight Time", DaylightName = string.Empty } },
                { "AEST", new ZoneNames { StandardName = "Australian Eastern Standard Time", DaylightName = string.Empty } },
                { "SAST1003", new ZoneNames { StandardName = "South Africa Standard Time", DaylightName = string.Empty } },
                { "EST1001", new ZoneNames { StandardName = "Eastern Standard Time", DaylightName = string.Empty } },
                { "NFT11221950", new ZoneNames { StandardName = "Norfolk Time", DaylightName = string.Empty } },
                { "Niue Time", new ZoneNames { StandardName = "Niue Time", DaylightName = string.Empty } },
                { "Hawaii-Aleutian Standard Time", new ZoneNames { StandardName = "Hawaii-Aleutian Standard Time", DaylightName = string.Empty } },
                { "Central Mountain Time", new ZoneNames { StandardName = "Central Mountain Time", DaylightName = string.Empty } },
                { "Mountain Time", new ZoneNames { StandardName = "Mountain Time", DaylightName = "Mountain Time" } },
                { "US Eastern Time", new ZoneNames { StandardName = "US Eastern Time", DaylightName = string.Empty } },
                { "Colombia Time", new ZoneNames { StandardName = "Colombia Time", DaylightName = string.Empty } },
                { "Chile Time", new ZoneNames { StandardName = "Chile Time", DaylightName = string.Empty } },
                { "Suriname Time", new ZoneNames { StandardName = "Suriname Time", DaylightName = string.Empty } },
                { "Brasilia Time", new ZoneNames { StandardName = "Brasilia Time", DaylightName = string.Empty } },
                { "Uruguay Time", new ZoneNames { StandardName = "Uruguay Time", DaylightName = string.Empty } },
                { "Cape Verde Time", new ZoneNames { StandardName = "Cape Verde Time", DaylightName = string.Empty } },
                { "West Africa Time", new ZoneNames { StandardName = "West Africa Time", DaylightName = "West Africa Time" } },
                { "Central Africa Time", new ZoneNames { StandardName = "Central Africa Time", DaylightName = "Central Africa Time" } },
                { "East Africa Time", new ZoneNames { StandardName = "East Africa Time", DaylightName = string.Empty } },
                { "Arabia Standard Time", new ZoneNames { StandardName = "Arabia Standard Time", DaylightName = "Arabia Standard Time" } },
                { "South Africa Standard Time", new ZoneNames { StandardName = "South Africa Standard Time", DaylightName = string.Empty } },
                { "Bhutan Time", new ZoneNames { StandardName = "Bhutan Time", DaylightName = string.Empty } },
                { "Lord Howe Standard Time", new ZoneNames { StandardName = "Lord Howe Standard Time", DaylightName = "Lord Howe Daylight Time" } }
            };
        }

        /// <summary>
        /// Filled only by the static constructor; the name is the reverse-lookup target in
        /// ReadTimeZoneByWindowsName.
        /// </summary>
        private static Dictionary<TimeZones, string> zoneNames;
        /// <summary>
        /// Maps a local zone id to the pair of names used in standard time and in daylight time.
        /// </summary>
        private static Dictionary<string, ZoneNames> windowsZones;

        /// <summary>
        /// Holds the standard and daylight display names for one windowsZones entry.
        /// </summary>
        private struct ZoneNames
        {
            private string standardName;
            private string daylightName;

            internal string StandardName
            {
                get { return standardName; }
                set { standardName = value; }
            }

            internal string DaylightName
            {
                get { return daylightName; }
                set { daylightName = value; }
            }
        }

        /// <summary>
        /// Returns a full zone name such as "Eastern Daylight Time", not a short form, or an empty
        /// string when the local id has no windowsZones entry. ReadTimeZoneByWindowsName then maps
        /// that name to an enum member.
        /// </summary>
        internal static string GetSystemTimezoneAbbreviation()
        {
            string key = System.TimeZoneInfo.Local.Id;
            // The daylight state is taken at the current instant, so the result can change when
            // the clock crosses a transition.
            bool isDST = System.TimeZoneInfo.Local.IsDaylightSavingTime(DateTime.Now);

            if (!windowsZones.ContainsKey(key))
            {
                return string.Empty;
            }

            ZoneNames tz = windowsZones[key];

            // If daylight time is in effect but DaylightName is empty, control falls through to
            // the standard name. For example, "HST" gives "Hawaiian Standard Time" in either case.
            if (isDST)
            {
                if (!string.IsNullOrEmpty(tz.DaylightName))
                {
                    return tz.DaylightName;
                }
            }

            return tz.StandardName;
        }

        /// <summary>
        /// Bias is in seconds. The code keeps its low 20 bits shifted up by 8, sets bit 28 for
        /// daylight time and adds Index in the low byte. For example, Bias -18000 is 0xFFFFB9B0,
        /// masked to 0xFB9B0 and shifted to 0x0FB9B000. Biases outside -524288..524287 wrap.
        /// </summary>
        internal static TimeZoneInfo ReadTimeZoneByBias(int Bias, bool IsDaylightSavingsTime, int Index)
        {
            // 1048575 is 0xFFFFF. After the shift the low 8 bits are zero, so an Index in 0..255
            // sits there without touching the bias.
            int timeZoneValue = ((1048575 & Bias) << 8);

            if (IsDaylightSavingsTime)
            {
                // Bit 28 lies above the 20 shifted bias bits, which end at bit 27, so the flag
                // never overlaps the offset.
                timeZoneValue |= (1 << 28);
            }

            timeZoneValue += Index;

            // The code is non-negative before Index is added, so -2 can only come from a negative
            // Index, such as Bias 0, no daylight flag and Index -2. This returns a record for the
            // local zone, with Index -1.
            if (timeZoneValue == -2)
            {
                return new TimeZoneInfo
                {
                    eTimeZone = TimeZones.Local,
                    Bias = (int)TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now).TotalSeconds,
                    Name = Properties.Resources.LocalTimeZone,
                    LocalAbbreviation = Properties.Resources.Local,
                    UTCAbbreviation = "GMT",
                    IsDaylightSavingsTime = TimeZone.CurrentTimeZone.IsDaylightSavingTime(DateTime.Now),
                    Index = -1
                };
            }

            // The packed code becomes the enum value, but the record keeps the Bias, flag and
            // Index exactly as passed in, rather than decoding them again.
            return ReadTimeZone((TimeZones)timeZoneValue, Bias, IsDaylightSavingsTime, Index);
        }

        /// <summary>
        /// Picks the enum zone that matches the local zone's name. For example, Id "Eastern
        /// Standard Time" during daylight time gives the name "Eastern Daylight Time", which
        /// zoneNames maps to TimeZones.EDT.
        /// </summary>
        internal static TimeZoneInfo ReadTimeZoneByWindowsName()
        {
            string windowsName = GetSystemTimezoneAbbreviation();
            // The current UTC offset in seconds. It serves both as the bias of the fallback record
            // and as the check on the named zone.
            int timeZoneBias = (int)TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now).TotalSeconds;

            // A bias-only record with Index 0, built in advance so that every failure path below
            // can return it.
            TimeZoneInfo localTimeZone = ReadTimeZoneByBias(timeZoneBias, TimeZone.CurrentTimeZone.IsDaylightSavingTime(DateTime.Now), 0);

            // Accepts an exact, case-sensitive member name or a full name listed in zoneNames. The
            // empty string returned for an unknown id matches neither.
            TimeZones zone = TimeZones.None;
            bool found = Enum.IsDefined(typeof(TimeZones), windowsName);
            if (found)
            {
                zone = (TimeZones)Enum.Parse(typeof(TimeZones), windowsName);
            }
            else
            {
                foreach (KeyValuePair<TimeZones, string> pair in zoneNames)
                {
                    if (pair.Value == windowsName)
                    {
                        zone = pair.Key;
                        found = true;
                        break;
                    }
                }
            }

            // An unknown id, or a name that neither the enum nor zoneNames knows, yields the
            // bias-only record.
            if (!found)
            {
                return localTimeZone;
            }

            TimeZoneInfo tz = ReadTimeZone(zone);
            // The bias decoded from the named zone's code must equal the actual current offset. If
            // it does not, for example when the standard member is chosen but daylight time shifts
            // the offset, the bias-only record is used instead.
            if (tz.Bias != timeZoneBias)
            {
                tz = localTimeZone;
            }

            return tz;
        }

        /// <summary>
        /// Turns a stored key into a record. A key of "None", or one not starting with "GMT", gives
        /// the undefined record. A null key throws at StartsWith.
        /// </summary>
        internal static TimeZoneInfo ReadTimeZoneByKey(string key)
        {
            // The same undefined record that ReadTimeZone returns, built here for the early exits.
            TimeZoneInfo undefined = new TimeZoneInfo
            {
                eTimeZone = TimeZones.None,
                Bias = 0,
                Name = Properties.Resources.UndefinedTimeZone,
                LocalAbbreviation = Properties.Resources.None,
                UTCAbbreviation = Properties.Resources.None,
                IsDaylightSavingsTime = false,
                Index = -1
            };

            if ((key == "None") || (!key.StartsWith("GMT")))
            {
                return undefined;
            }

            string[] data = key.Split('|');

            // A third field that names an enum member wins, and the offset fields are then
            // ignored. A third field that names no member falls through to offset parsing.
            if ((data.Length == 3) && (Enum.IsDefined(typeof(TimeZones), data[2])))
            {
                return ReadTimeZone((TimeZones)Enum.Parse(typeof(TimeZones), data[2]));
            }

            // One field alone carries no daylight flag, so the key is treated as undefined.
            if (data.Length < 2)
            {
                return undefined;
            }

            // The first five characters are dropped. What remains must hold a sign character, two
            // hour digits and two minute digits. A shorter string throws
            // ArgumentOutOfRangeException, and digits that do not parse throw FormatException.
            data[0] = data[0].Remove(0, 5);

            int hours = int.Parse(data[0].Substring(1, 2), System.Globalization.NumberStyles.Integer);
            int minutes = int.Parse(data[0].Substring(3, 2));
            // For example, a remainder of "-0530" gives hours 5 and minutes 30, so the offset is
            // 5.5, then -5.5 after the sign check, and -19800 seconds below.
            double offset = hours + (minutes / 60.0);

            // Only '-' makes the offset negative. Any other first character, '+' included, leaves
            // it positive.
            if (data[0].Substring(0, 1) == "-")
            {
                offset = -offset;
            }

            // Only the exact text "1" sets daylight time; any other value means standard time.
            bool isDST = (data[1] == "1");
            // The cast truncates toward zero. Whole minutes always give whole seconds, so nothing
            // is lost here.
            return ReadTimeZoneByBias((int)(offset * 3600.0), isDST, 0);
        }

        /// <summary>
        /// Unpacks a code built as in ReadTimeZoneByBias, then builds the record with the recovered
        /// bias, daylight flag and index.
        /// </summary>
        private static TimeZoneInfo ReadTimeZone(TimeZones eTimeZone)
        {
            int bias = 0;
            bool isDST = (eTimeZone & TimeZones.DaylightSavingsTimeMask) == TimeZones.DaylightSavingsTimeMask;
            // The low byte is where ReadTimeZoneByBias adds Index.
            int index = (int)eTimeZone & 0xFF;

            // Set HighByteMask bits mark a negative bias, which needs sign extension.
            if ((eTimeZone & TimeZones.HighByteMask) == 0)
            {
                // Masking with 0xFFFFF after the shift also removes the daylight bit, because bit
                // 28 lands on bit 20. For example, 0x000E1000 gives 3600.
                bias = ((int)eTimeZone >> 8) & 0xFFFFF;
            }
            else
            {
                // Restore the negative sign in the high bits before shifting the bias back
                bias = (((int)eTimeZone & 0x0FFFFF00) | unchecked((int)0xF0000000)) >> 8;
            }

            return ReadTimeZone(eTimeZone, bias, isDST, index);
        }

        /// <summary>
        /// Builds a record either from the bias alone, when no index is set, or from the member's
        /// full name. Any combination that yields no name returns the undefined record.
        /// </summary>
        private static TimeZoneInfo ReadTimeZone(TimeZones eTimeZone, int Bias, bool IsDaylightSavingsTime, int Index)
        {
            // Bias is in seconds
            string name, shortName, abbreviation;
            TimeSpan ts = TimeSpan.FromSeconds(Bias);
            // Duration is the absolute value, so the range checks below treat east and west
            // offsets alike.
            TimeSpan ts2 = ts.Duration();

            // get the UTC string
            abbreviation = ts.ToUtcString();

            name = string.Empty;      // default is blank
            shortName = string.Empty; // default is blank

            // The check reads only the Hours component, which is 0 to 23, together with the
            // Minutes and Seconds components. For example, -19800 seconds is 5:30:00 and passes,
            // while 3607 seconds has 7 seconds and fails.
            if ((eTimeZone & TimeZones.IndexMask) == 0)
            {
                // The Index is 0 which implies its a TimeZone by Bias
                if ((ts2.Hours <= 18) && (((ts2.Minutes % 5) == 0) && (ts2.Seconds == 0)))
                {
                    // Bias by it self is valid
                    name = abbreviation;
                    // A valid bias-only zone uses the UTC string as both its name and its short
                    // form.
                    shortName = abbreviation;
                }
                else
                {
                    // Bias by it self is not valid, so its a undefined time zone.
                    eTimeZone = TimeZones.None;
                }
            }
            else
            {
                // If the value is not of them type TimeZoneByBias
                // then we have to check the dictionaries
                shortName = eTimeZone.ToString();

                // An indexed member missing from zoneNames keeps an empty name and so comes back
                // undefined.
                if (zoneNames.ContainsKey(eTimeZone))
                {
                    name = zoneNames[eTimeZone];
                }
            }

            // The returned record keeps the caller's Bias, flag and Index unchanged, and only the
            // names come from the lookups.
            if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(shortName))
            {
                return new TimeZoneInfo
                {
                    eTimeZone = eTimeZone,
                    Bias = Bias,
                    Name = name,
                    LocalAbbreviation = shortName,
                    UTCAbbreviation = abbreviation,
                    IsDaylightSavingsTime = IsDaylightSavingsTime,
                    Index = Index
                };
            }

            // The undefined record has a zero bias and Index -1, whatever was passed in.
            return new TimeZoneInfo
            {
                eTimeZone = TimeZones.None,
                Bias = 0,
                Name = Properties.Resources.UndefinedTimeZone,
                LocalAbbreviation = Properties.Resources.None,
                UTCAbbreviation = Properties.Resources.None,
                IsDaylightSavingsTime = false,
                Index = -1
            };
        }
    }
}
