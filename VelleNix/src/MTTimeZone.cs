/*
 * Converts between packed 32-bit time zone codes, Windows time zone ids, stored key strings and
 * Configuration.TimeZoneInfo records. A code holds the UTC offset in seconds as a 20-bit
 * two's-complement field in bits 8–27, a daylight flag in bit 28 and an index in the low byte.
 * ReadTimeZoneByBias packs these parts, and the private ReadTimeZone overloads unpack them and
 * name the result from a static table or from a generated UTC string. ReadTimeZoneByWindowsName
 * maps the system's Windows zone id to an abbreviation and keeps the matching enum member only
 * when its encoded offset agrees with the current one. ReadTimeZoneByKey decodes a pipe-separated
 * key either by enum name or by a signed hhmm offset, and both tables are filled once in the
 * static constructor and only read afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace VelleNix
{
    /// <summary>
    /// Holds both lookup tables as static state; every member is static, so all callers share the
    /// same two dictionaries.
    /// </summary>
    internal static class MTTimeZone
    {
        /// <summary>
        /// Display names keyed by enum member, consulted only when a code's low byte is non-zero; a
        /// member absent here, or mapped to an empty string, yields the undefined record. Standard
        /// and daylight members such as PST and PDT share the same text, so the name alone does not
        /// tell them apart.
        /// </summary>
        private static Dictionary<Configuration.TimeZones, string> mtWinTimeZoneMap;
        /// <summary>
        /// Windows zone ids to a pair of abbreviations, winter first; an empty summer entry makes
        /// GetSystemTimezoneAbbreviation fall back to the winter one during daylight time. Lookups
        /// use the default string comparer, so keys must match exactly, including case.
        /// </summary>
        private static Dictionary<string, MTString> mtWindowsMapping;

        /// <summary>
        /// Runs once before the class is first used, so both tables are ready before any method
        /// reads them; a duplicate key in either initializer would throw here and leave the whole
        /// class unusable.
        /// </summary>
        static MTTimeZone()
        {
            mtWinTimeZoneMap = new Dictionary<VelleNix.Configuration.TimeZones, string>()
            {
                { VelleNix.Configuration.TimeZones.HST,   "(UTC-10:00) Hawaii"},
                { VelleNix.Configuration.TimeZones.AKST,  "(UTC-09:00) Alaska"},
                { VelleNix.Configuration.TimeZones.PST,   "(UTC-08:00) Pacific Time (US & Canada)"},
                { VelleNix.Configuration.TimeZones.MST,   "(UTC-07:00) Mountain Time (US & Canada)"},
                { VelleNix.Configuration.TimeZones.CST,   "(UTC-06:00) Central Time (US & Canada)"},
                { VelleNix.Configuration.TimeZones.EST,   "(UTC-05:00) Eastern Time (US & Canada)"},
                { VelleNix.Configuration.TimeZones.AST,   "(UTC-04:00) Atlantic Time (Canada)"},
                { VelleNix.Configuration.TimeZones.NST,   "(UTC-03:30) Newfoundland Time (Canada)"},
                { VelleNix.Configuration.TimeZones.GMT,   "(UTC) Greenwich Mean Time: Dublin, Edinburgh, Lisbon, London"},
                { VelleNix.Configuration.TimeZones.WET,   "(UTC+00:00) Edinburgh, Lisbon, London"},
                { VelleNix.Configuration.TimeZones.CET,   "(UTC+01:00) Central European Time: Western Europe, Brussels, Copenhagen, Madrid, Paris"},
                { VelleNix.Configuration.TimeZones.EET,   "(UTC+02:00) Eastern European Time: Athens, Bucharest, Istanbul"},
                { VelleNix.Configuration.TimeZones.MSK,   "(UTC+03:00) Moscow Standard Time: Moscow, St. Petersburg, Volgograd"},
                { VelleNix.Configuration.TimeZones.AWST,  "(UTC+08:00) Western Australia"},
                { VelleNix.Configuration.TimeZones.ACST,  "(UTC+09:30) Adelaide, Central Australia"},
                { VelleNix.Configuration.TimeZones.AEST,  "(UTC+10:00) Brisbane, Canberra, Melbourne, Sydney, Hobart"},
                { VelleNix.Configuration.TimeZones.AKDT,  "(UTC-09:00) Alaska"},        
                { VelleNix.Configuration.TimeZones.PDT,   "(UTC-08:00) Pacific Time (US & Canada)"},
                { VelleNix.Configuration.TimeZones.MDT,   "(UTC-07:00) Mountain Time (US & Canada)"},
                { VelleNix.Configuration.TimeZones.CDT,   "(UTC-06:00) Central Time (US & Canada)"},
                { VelleNix.Configuration.TimeZones.EDT,   "(UTC-05:00) Eastern Time (US & Canada)"},
                { VelleNix.Configuration.TimeZones.ADT,   "(UTC-04:00) Atlantic Time (Canada)"},
                { VelleNix.Configuration.TimeZones.NDT,   "(UTC-03:30) Newfoundland Time (Canada)"},
                { VelleNix.Configuration.TimeZones.BST,   "(UTC+01:00) British Summer Time:  Dublin, Edinburgh, Lisbon, London"},
                { VelleNix.Configuration.TimeZones.WEST,  "(UTC+01:00) Edinburgh, Lisbon, London"},
                { VelleNix.Configuration.TimeZones.IST,   "(UTC+01:00) Irish Standard Time"},
                { VelleNix.Configuration.TimeZones.CEST,  "(UTC+02:00) Central European Summer Time: Western Europe, Brussels, Copenhagen, Madrid, Paris"},
                { VelleNix.Configuration.TimeZones.EEST,  "(UTC+03:00) Eastern European Summer Time: Athens, Bucharest, Istanbul"},
                { VelleNix.Configuration.TimeZones.MSD,   "(UTC+04:00) Moscow Summer Time: Moscow, St. Petersburg, Volgograd"},
                { VelleNix.Configuration.TimeZones.AWDT,  "(UTC+09:00) Western Australia Daylight Time"},
                { VelleNix.Configuration.TimeZones.ACDT,  "(UTC+10:30) Adelaide, Central Australia Daylight Time"},
                { VelleNix.Configuration.TimeZones.AEDT,  "(UTC+11:00) Brisbane, Canberra, Melbourne, Sydney, Hobart"}
            };

            //Mapping of Windows time zone id to its standard and summer time abbreviations
            //https://msdn.microsoft.com/en-us/library/gg154758.aspx
            mtWindowsMapping = new Dictionary<string, MTString>()
            {
                { "Dateline Standard Time",                     new MTString("DST","")},//(UTC-12:00) International Date Line West
                { "UTC-11",                                     new MTString("(UTC-11:00)", "(UTC-11:00) Coordinated Universal Time-11")},//(UTC-11:00) Coordinated Universal Time-11
                { "Aleutian Standard Time",                     new MTString("HAST","HST")},//(UTC-10:00) Aleutian Islands
                { "Hawaiian Standard Time",                     new MTString("HST","")},//(UTC-10:00) Hawaii
                { "Marquesas Standard Time",                    new MTString("MSST","")},//(UTC-09:30) Marquesas Islands
                { "UTC-09",                                     new MTString("AKST","")},//(UTC-09:00) Alaska
                { "Alaskan Standard Time",                      new MTString("AKST","")},//(UTC-09:00) Alaska
                { "Pacific Standard Time (Mexico)",             new MTString("PST","PMST")},//(UTC-08:00) Baja California
                { "UTC-08",                                     new MTString("PST","")},//(UTC-08:00) Coordinated Universal Time-08
                { "Pacific Standard Time",                      new MTString("PST","")},//(UTC-08:00) Pacific Time (US & Canada)
                { "US Mountain Standard Time",                  new MTString("MST","")},//(UTC-07:00) Arizona
                { "Mountain Standard Time (Mexico)",            new MTString("MST","MMST")},//(UTC-07:00) Chihuahua, La Paz, Mazatlan
                { "Mountain Standard Time",                     new MTString("MST","")},//(UTC-07:00) Mountain Time (US & Canada)
                { "Central America Standard Time",              new MTString("CAST","")},//(UTC-06:00) Central America
                { "Central Standard Time",                      new MTString("CST","")},//(UTC-06:00) Central Time (US & Canada)
                { "Easter Island Standard Time",                new MTString("EIST","EAST")},//(UTC-06:00) Easter Island
                { "Central Standard Time (Mexico)",             new MTString("CST","MMST")},//(UTC-06:00) Guadalajara, Mexico City, Monterrey
                { "Canada Central Standard Time",               new MTString("CCST","CST")},//(UTC-06:00) Saskatchewan
                { "SA Pacific Standard Time",                   new MTString("SPST","")},//(UTC-05:00) Bogota, Lima, Quito
                { "Eastern Standard Time (Mexico)",             new MTString("EST","MMST")},//(UTC-05:00) Chetumal
                { "Eastern Standard Time",                      new MTString("EST","")},//(UTC-05:00) Eastern Time (US & Canada)
                { "Haiti Standard Time",                        new MTString("HSTD","HST")},//(UTC-05:00) Haiti
                { "Cuba Standard Time",                         new MTString("CST","")},//(UTC-05:00) Havana
                { "US Eastern Standard Time",                   new MTString("EST","")},//(UTC-05:00) Indiana (East)
                { "Turks And Caicos Standard Time",             new MTString("TCST","")},//(UTC-05:00) Turks and Caicos
                { "Paraguay Standard Time",                     new MTString("PST","PY")},//(UTC-04:00) Asuncion
                { "Atlantic Standard Time",                     new MTString("AST","")},//(UTC-04:00) Atlantic Time (Canada)
                { "Venezuela Standard Time",                    new MTString("VST","VES")},//(UTC-04:00) Caracas
                { "Central Brazilian Standard Time",            new MTString("CBST","")},//(UTC-04:00) Cuiaba
                { "SA Western Standard Time",                   new MTString("SWST","")},//(UTC-04:00) Georgetown, La Paz, Manaus, San Juan
                { "Pacific SA Standard Time",                   new MTString("PSST","PST")},//(UTC-04:00) Santiago
                { "Newfoundland Standard Time",                 new MTString("NST","")},//(UTC-03:30) Newfoundland
                { "Argentina Standard Time",                    new MTString("AST","AT")},//(UTC-03:00) City of Buenos Aires
                { "Eastern South America Standard Time",        new MTString("ESAST","EAST")},//(UTC-03:00) Brasilia
                { "UTC-03",                                     new MTString("(UTC-03:00)", "(UTC-03:00) Coordinated Universal Time-03")},//(UTC-03:00) Coordinated Universal Time-03
                { "Greenland Standard Time",                    new MTString("GST","")},//(UTC-03:00) Greenland
                { "Montevideo Standard Time",                   new MTString("MST","MT")},//(UTC-03:00) Montevideo
                { "Saint Pierre Standard Time",                 new MTString("SPST","PST")},//(UTC-03:00) Saint Pierre and Miquelon
                { "Bahia Standard Time",                        new MTString("BST","")},//(UTC-03:00) Salvador
                { "Tocantins Standard Time",                    new MTString("TST","")},//(UTC-03:00) Tordanoois
                { "UTC-02",                                     new MTString("(UTC-02:00)", "(UTC-02:00) Coordinated Universal Time-02")},//(UTC-02:00) Coordinated Universal Time-02
                { "Azores Standard Time",                       new MTString("AST","")},//(UTC-01:00) Azores
                { "Cape Verde Standard Time",                   new MTString("CVST","")},//(UTC-01:00) Cabo Verde Is
                { "UTC",                                        new MTString("(UTC)", "(UTC) Coordinated Universal Time")},//(UTC) Coordinated Universal Time
                { "GMT Standard Time",                          new MTString("GMT","")},//(UTC) Dublin, Edinburgh, Lisbon, London
                { "Greenwich Standard Time",                    new MTString("WET","")},//(UTC) Monrovia, Reykjavik
                { "Morocco Standard Time",                      new MTString("MST","MARST")},//(UTC+01:00) Casablanca
                { "W. Europe Standard Time",                    new MTString("CET","WEST")},//(UTC+01:00) Amsterdam, Berlin, Bern, Rome, Stockholm, Vienna
                { "Central Europe Standard Time",               new MTString("CET","CEST")},//(UTC+01:00) Belgrade, Bratislava, Budapest, Ljubljana, Prague
                { "Romance Standard Time",                      new MTString("RST","")},//(UTC+01:00) Brussels, Copenhagen, Madrid, Paris
                { "Sao Tome Standard Time",                     new MTString("STST","SAOST")},//(UTC+01:00) Sao Tome
                { "Central European Standard Time",             new MTString("CET","CEST")},//(UTC+01:00) Sarajevo, Skopje, Warsaw, Zagreb
                { "W. Central Africa Standard Time",            new MTString("WCAST","WCAT")},//(UTC+01:00) West Central Africa
                { "Namibia Standard Time",                      new MTString("NST","NAST")},//(UTC+01:00) Windhoek
                { "Jordan Standard Time",                        new MTString("JST","JORST")},//(UTC+02:00) Amman
                { "GTB Standard Time",                          new MTString("GST","")},//(UTC+02:00) Athens, Bucharest
                { "Middle East Standard Time",                  new MTString("MEST","")},//(UTC+02:00) Beirut
                { "Egypt Standard Time",                        new MTString("EST","EGST")},//(UTC+02:00) Cairo
                { "Syria Standard Time",                        new MTString("SST","SYST")},//(UTC+02:00) Damascus
                { "Kaliningrad Standard Time",                  new MTString("KST","KALST")},//(UTC+02:00) Kaliningrad
                { "E. Europe Standard Time",                    new MTString("EST","")},//(UTC+02:00) Chisinau
                { "South Africa Standard Time",                 new MTString("SAST","SAFST")},//(UTC+02:00) Harare, Pretoria
                { "Sudan Standard Time",                        new MTString("SST","SUST")},//(UTC+02:00) Khartoum
                { "Libya Standard Time",                        new MTString("LST","LIST")},//(UTC+02:00) Tripoli
                { "Turkey Standard Time",                       new MTString("TST","")},//(UTC+03:00) Istanbul
                { "Arabic Standard Time",                       new MTString("AST","")},//(UTC+03:00) Baghdad
                { "Arab Standard Time",                         new MTString("AST","")},//(UTC+03:00) Kuwait, Riyadh
                { "Belarus Standard Time",                      new MTString("BST","")},//(UTC+03:00) Minsk
                { "Russian Standard Time",                      new MTString("RST","")},//(UTC+03:00) Moscow, St. Petersburg
                { "E. Africa Standard Time",                    new MTString("EAST","EAT")},//(UTC+03:00) Nairobi
                { "Iran Standard Time",                         new MTString("IST","")},//(UTC+03:30) Tehran
                { "Arabian Standard Time",                      new MTString("AST","ARST")},//(UTC+04:00) Abu Dhabi, Muscat
                { "Astrakhan Standard Time",                    new MTString("AST","ASTST")},//(UTC+04:00) Astrakhan, Ulyanovsk
                { "Azerbaijan Standard Time",                   new MTString("AST","AZST")},//(UTC+04:00) Baku
                { "Russia Time Zone 3",                         new MTString("RTZ3","")},//(UTC+04:00) Izhevsk, Samara
                { "Mauritius Standard Time",                    new MTString("MST","MUST")},//(UTC+04:00) Port Louis
                { "Saratov Standard Time",                      new MTString("SST","")},//(UTC+04:00) Saratov
                { "Georgian Standard Time",                     new MTString("GST","GET")},//(UTC+04:00) Tbilisi
                { "Caucasus Standard Time",                     new MTString("CST","")},//(UTC+04:00) Yerevan
                { "Afghanistan Standard Time",                  new MTString("AST","")},//(UTC+04:30) Kabul
                { "West Asia Standard Time",                    new MTString("WAST","WAT")},//(UTC+05:00) Ashgabat, Tashkent
                { "Ekaterinburg Standard Time",                 new MTString("EST","")},//(UTC+05:00) Ekaterinburg
                { "Pakistan Standard Time",                     new MTString("PST","PKST")},//(UTC+05:00) Islamabad, Karachi
                { "India Standard Time",                        new MTString("IST","")},//(UTC+05:30) Chennai, Kolkata, Mumbai, New Delhi
                { "Sri Lanka Standard Time",                    new MTString("SST","")},//(UTC+05:30) Sri Jayawardenepura
                { "Nepal Standard Time",                        new MTString("NST","")},//(UTC+05:45) Kathmandu
                { "Central Asia Standard Time",                 new MTString("CAST","CAT")},//(UTC+06:00) Nur-Sultan (Astana)
                { "Bangladesh Standard Time",                   new MTString("BST","")},//(UTC+06:00) Dhaka
                { "Myanmar Standard Time",                      new MTString("MST","")},//(UTC+06:30) Yangon (Rangoon)
                { "SE Asia Standard Time",                      new MTString("SEAST","")},//(UTC+07:00) Bangkok, Hanoi, Jakarta
                { "Altai Standard Time",                        new MTString("AST","")},//(UTC+07:00) Barnaul, Gorno-Altaysk
                { "Russia Time Zone 10",                        new MTString("RTZ10","")},//(UTC+07:00) Chita
                { "W. Mongolia Standard Time",                  new MTString("WMST","WMT")},//(UTC+07:00) Hovd
                { "North Asia Standard Time",                   new MTString("NAST","NAT")},//(UTC+07:00) Krasnoyarsk
                { "Tomsk Standard Time",                        new MTString("TST","TOMST")},//(UTC+07:00) Tomsk
                { "China Standard Time",                        new MTString("CST","")},//(UTC+08:00) Beijing, Chongqing, Hong Kong, Urumqi
                { "North Asia East Standard Time",              new MTString("NAEST","NAT")},//(UTC+08:00) Irkutsk
                { "Singapore Standard Time",                    new MTString("SST","")},//(UTC+08:00) Kuala Lumpur, Singapore
                { "W. Australia Standard Time",                 new MTString("WAST","WA")},//(UTC+08:00) Perth
                { "Taipei Standard Time",                       new MTString("TST","")},//(UTC+08:00) Taipei
                { "Ulaanbaatar Standard Time",                  new MTString("UST","")},//(UTC+08:00) Ulaanbaatar
                { "Aus Central W. Standard Time",               new MTString("ACST","ACWT")},//(UTC+08:45) Eucla
                { "Transbaikal Standard Time",                  new MTString("TST","TBST")},//(UTC+09:00) Chita
                { "Tokyo Standard Time",                        new MTString("TST","")},//(UTC+09:00) Osaka, Sapporo, Tokyo
                { "North Korea Standard Time",                  new MTString("NKST","")},//(UTC+09:00) Pyongyang
                { "Korea Standard Time",                        new MTString("KST","")},//(UTC+09:00) Seoul
                { "Yakutsk Standard Time",                      new MTString("YST","")},//(UTC+09:00) Yakutsk
                { "Cen. Australia Standard Time",               new MTString("CAST","CAT")},//(UTC+09:30) Adelaide
                { "AUS Central Standard Time",                  new MTString("ACST","CAT")},//(UTC+09:30) Darwin
                { "E. Australia Standard Time",                 new MTString("EAST","")},//(UTC+10:00) Brisbane
                { "AUS Eastern Standard Time",                  new MTString("AEST","")},//(UTC+10:00) Canberra, Melbourne, Sydney
                { "West Pacific Standard Time",                 new MTString("WPST","WPT")},//(UTC+10:00) Guam, Port Moresby
                { "Tasmania Standard Time",                     new MTString("TST","TAST")},//(UTC+10:00) Hobart
                { "Russia Time Zone 9",                         new MTString("RTZ9","RST")},//(UTC+10:00) Khabarovsk
                { "Bougainville Standard Time",                 new MTString("BST","BT")},//(UTC+11:00) Bougainville Island
                { "Russia Time Zone 8",                         new MTString("RTZ8","RST")},//(UTC+11:00) Magadan
                { "Norfolk Standard Time",                      new MTString("NST","NORT")},//(UTC+11:00) Norfolk Island
                { "Sakhalin Standard Time",                     new MTString("SST","SAST")},//(UTC+11:00) Sakhalin
                { "Central Pacific Standard Time",              new MTString("CPST","CP")},//(UTC+11:00) Solomon Is., New Caledonia
                { "Russia Time Zone 11",                        new MTString("RTZ11","RST")},//(UTC+12:00) Anadyr, Petropavlovsk-Kamchatsky
                { "New Zealand Standard Time",                  new MTString("NZST","")},//(UTC+12:00) Auckland, Wellington
                { "UTC+12",                                     new MTString("(UTC+12:00)", "(UTC+12:00) Coordinated Universal Time+12")},//(UTC+12:00) Coordinated Universal Time+12
                { "Fiji Standard Time",                         new MTString("FJST","")},//(UTC+12:00) Fiji
                { "Chatham Islands Standard Time",              new MTString("CIST","")},//(UTC+12:45) Chatham Islands
                { "Tonga Standard Time",                        new MTString("TST","")},//(UTC+13:00) Nuku'alofa
                { "UTC+13",                                     new MTString("(UTC+13:00)", "(UTC+13:00) Coordinated Universal Time+13")},//(UTC+13:00) Coordinated Universal Time+13
                { "Samoa Standard Time",                        new MTString("SST","SWST")},//(UTC+13:00) Samoa
                { "Line Islands Standard Time",                 new MTString("LIST","LINT")},//(UTC+14:00) Kiritimati Island
            };
        }

        /// <summary>
        /// Returns the summer abbreviation when daylight time is in effect now and a summer entry
        /// exists, otherwise the winter one, and the empty string when the id is not in the table.
        /// For example 'W. Europe Standard Time' gives 'WEST' in summer and 'CET' in winter, while
        /// 'Pacific Standard Time' gives 'PST' all year because its summer entry is empty.
        /// </summary>
        internal static string GetSystemTimezoneAbbreviation()
        {
            // The local zone's id, e.g. 'Eastern Standard Time', is the lookup key; any id absent
            // from the table yields the empty string.
            string tzId = TimeZoneInfo.Local.Id;
            // Daylight state is sampled at the current instant, so two calls on either side of a
            // transition can return different abbreviations.
            bool DST = TimeZoneInfo.Local.IsDaylightSavingTime(DateTime.Now);

            return (mtWindowsMapping.ContainsKey(tzId)) ? ((DST && !string.IsNullOrEmpty(mtWindowsMapping[tzId].SummerTime)) ? mtWindowsMapping[tzId].SummerTime : mtWindowsMapping[tzId].WinterTime) : string.Empty;
        }

        /// <summary>
        /// Builds a TimeZoneInfo Object from a bias in seconds, a DST flag and an index
        /// </summary>
        internal static Configuration.TimeZoneInfo ReadTimeZoneByBias(int bias, bool dst, int mtetzIndex)
        {
            // Packs the offset into bits 8–27: the mask keeps the low 20 bits of the
            // two's-complement value, so a negative offset survives as a 20-bit pattern. For
            // example -18000 (UTC-05:00) masks to 0xFB9B0 and shifts to 0x0FB9B000, while 3600
            // becomes 0x000E1000. An offset that needs more than 20 bits loses its high bits here.
            int deviceValue = (bias & 0x000FFFFF) << 8;
            // Bit 28 carries the daylight flag; the shifted field never reaches above bit 27, so
            // the two cannot overlap.
            if (dst)
                deviceValue |= 0x10000000;

            // The index is added rather than OR-ed: an index of 0–255 lands in the empty low byte,
            // while a negative index borrows from the bias field.
            deviceValue += mtetzIndex;

            // For example offset 0, no daylight and index -2 give -2, and that value returns a
            // record built from the machine's current offset and daylight state instead of a
            // decoded code.
            if (deviceValue == -2)
            {
                // eTimeZone Local and Index -1 mark this as the machine's zone; Bias is the
                // current UTC offset in seconds, e.g. 3600 while at UTC+01:00.
                return new Configuration.TimeZoneInfo()
                {
                    eTimeZone = Configuration.TimeZones.Local,
                    Bias = (int)TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now).TotalSeconds,
                    Name = Properties.Resources.LocalTimeZone,
                    LocalAbbreviation = Properties.Resources.Local,
                    UTCAbbreviation = "UTC",
                    IsDaylightSavingsTime = TimeZone.CurrentTimeZone.IsDaylightSavingTime(DateTime.Now),
                    Index = -1
                };
            }
            // Any other value is cast to the enum even when no member has that value; ReadTimeZone
            // then uses the passed bias, flag and index as they are and uses the cast value only
            // for its low byte, its name, its table entry and the record's eTimeZone.
            return ReadTimeZone((Configuration.TimeZones)deviceValue, bias, dst, mtetzIndex);
        }

        /// <summary>
        /// Returns a TimeZoneInfo Object for the local system time zone
        /// </summary>
        internal static Configuration.TimeZoneInfo ReadTimeZoneByWindowsName()
        {
            // An abbreviation such as 'EST', or the empty string for an unknown id; it matters
            // only if it is also an enum member name.
            string winTZ = GetSystemTimezoneAbbreviation();
            // Current UTC offset in seconds, e.g. -18000 at UTC-05:00; both candidate records are
            // judged against this value.
            int bias = (int)TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now).TotalSeconds;

            // Index 0 leaves the low byte clear, so this fallback is named by its UTC offset
            // string rather than by a table entry, and the packed value can never reach -2, so the
            // local-zone branch is not taken.
            var ret = ReadTimeZoneByBias(bias, TimeZone.CurrentTimeZone.IsDaylightSavingTime(DateTime.Now), 0);
            // Enum.IsDefined with a string looks for a member with exactly that name, so an empty
            // abbreviation or one like '(UTC-11:00)' fails here and the offset-based record is
            // returned.
            if (Enum.IsDefined(typeof(Configuration.TimeZones), winTZ))
            {
                // Decodes the member's own constant, so bias, daylight flag and index come from
                // the enum value, not from the system.
                var tz = ReadTimeZone((Configuration.TimeZones)Enum.Parse(typeof(Configuration.TimeZones), winTZ));
                // Rejects a member whose encoded offset differs from the system's. For instance,
                // if the member for 'EST' held -18000 while the system, on daylight time with no
                // summer entry in the table, reported -14400, the offset-based record would be
                // returned instead.
                if (tz.Bias != bias)
                {
                    tz = ret;
                }

                return tz;
            }

            return ret;
        }

        /// <summary>
        /// Returns a TimeZoneInfo Object for a stored time zone key
        /// </summary>
        internal static Configuration.TimeZoneInfo ReadTimeZoneByKey(string timezone)
        {
            // Undefined record returned for every key that cannot be decoded.
            var tz = new Configuration.TimeZoneInfo()
            {
                eTimeZone = Configuration.TimeZones.None,
                Bias = 0,
                Name = Properties.Resources.UndefinedTimeZone,
                LocalAbbreviation = Properties.Resources.None,
                UTCAbbreviation = Properties.Resources.None,
                IsDaylightSavingsTime = false,
                Index = -1
            };

            // Keys must start with 'Index', and 'Index|-1' is taken as an explicitly unset zone;
            // StartsWith on a null key throws NullReferenceException.
            if ((timezone == "Index|-1") || (!timezone.StartsWith("Index")))
                return tz;

            // The parts read below are '<Index><sign><hh><mm>', a daylight flag, and optionally a
            // third part holding an enum member name, e.g. 'Index-0500|DST?|EST'.
            var split = timezone.Split('|');

            // A third part that names an enum member takes precedence over the offset text, and
            // that member is decoded from its own value.
            if ((split.Length == 3) && Enum.IsDefined(typeof(Configuration.TimeZones), split[2]))
            {
                return ReadTimeZone((Configuration.TimeZones)Enum.Parse(typeof(Configuration.TimeZones), split[2]));
            }
            // A key with no '|' after the offset is rejected; with three parts and an unknown
            // name, parsing falls through to the offset in the first two.
            if (split.Length < 2)
                return tz;

            // Strips the 'Index' prefix, leaving for example '-0530': sign, two hour digits, two
            // minute digits. A remainder shorter than five characters makes Substring throw, and
            // non-digit text makes Int32.Parse throw a FormatException.
            split[0] = split[0].Remove(0, 5);
            int hours = Int32.Parse(split[0].Substring(1, 2), System.Globalization.NumberStyles.Integer);
            int minutes = Int32.Parse(split[0].Substring(3, 2));
            // Converts to fractional hours; '-0530' gives 5 + 30/60 = 5.5 before the sign is
            // applied.
            double bias = hours + (minutes / 60.0);

            // Only a leading '-' negates; any other first character, '+' included, leaves the
            // offset positive.
            if (split[0].Substring(0, 1) == "-")
                bias = -bias; // West of Greenwich

            // Only the exact text 'DST?' sets the daylight flag; any other second part, 'DST'
            // included, means standard time.
            bool dst = (split[1] == "DST?");


            // Hours become seconds, e.g. -5.5 gives -19800, and index 0 makes the result a generic
            // UTC-offset record rather than a named zone.
            return ReadTimeZoneByBias((int)(bias * 60 * 60), dst, 0);
        }

        /// <summary>
        /// Unpacks a code laid out as ReadTimeZoneByBias packs it: bits 0–7 give the index, bit 28
        /// the daylight flag and bits 8–27 the signed offset in seconds, which are then passed to
        /// the four-argument overload.
        /// </summary>
        private static Configuration.TimeZoneInfo ReadTimeZone(Configuration.TimeZones timeZone)
        {
            int bias = 0;
            bool dst = (((int)timeZone & 0x10000000) == 0x10000000);
            int index = (int)timeZone & 0xff;  // LSB 1 byte

            // Decoding reverses the packing: when bits 24–27 are all zero the field is read as
            // positive; otherwise bits 28–31 are forced to 1 before the arithmetic shift, so
            // 0x0FB9B000 becomes 0xFFB9B000 and then -18000, while 0x000E1000 gives 3600. The mask
            // drops the daylight bit in both cases.
            const int BIAS_MASK = 0x0FFFFF00;  // 20 bits for bias.

            // A positive number that is lass than 2^20.
            if (((int)timeZone & 0x0F000000) == 0)
            {
                // Process bias in seconds.
                bias = ((int)timeZone & BIAS_MASK) >> 8;
            }
            else
            {
                // This value is negative. The following logic ensures proper encoding.
                bias = (((int)timeZone & BIAS_MASK) | unchecked((int)0xF0000000)) >> 8;
            }

            // The decoded low byte becomes both the record's Index and, inside the overload, the
            // test for whether this is a named zone.
            return ReadTimeZone(timeZone, bias, dst, index);
        }

        /// <summary>
        /// Builds the record from already-decoded parts. A non-zero low byte in timeZone means a
        /// named zone, whose abbreviation is the enum name and whose display name must come from
        /// mtWinTimeZoneMap; a zero low byte means a bare offset named by its UTC string. If either
        /// the name or the abbreviation ends up empty, the undefined record is returned.
        /// </summary>
        private static Configuration.TimeZoneInfo ReadTimeZone(Configuration.TimeZones timeZone, int bias, bool dst, int index)
        {
            // Generate a UTC Relative String
            TimeSpan timeSpan = TimeSpan.FromSeconds(bias);
            // Absolute value of the offset, so the range test below treats east and west alike.
            TimeSpan relTimeSpan = timeSpan.Duration();
            // The same UTC string serves as UTCAbbreviation for every record built here and as
            // both labels of a bare offset.
            string utcString = timeSpan.ToUtcString();
            string name = string.Empty;
            string localAbbr = string.Empty;

            // Tests the low byte of the enum value, not the index parameter; on the
            // ReadTimeZoneByBias path an index of 0–255 makes the two agree.
            if (((int)timeZone & 0xff) != 0)
            {
                // A value with no table entry leaves the name empty, so such a value ends in the
                // undefined record even though an abbreviation was set.
                localAbbr = timeZone.ToString();
                if (mtWinTimeZoneMap.ContainsKey(timeZone))
                {
                    // An entry holding an empty string is treated the same as a missing one.
                    name = (!string.IsNullOrEmpty(mtWinTimeZoneMap[timeZone])) ? mtWinTimeZoneMap[timeZone] : string.Empty;
                }
            }
            else
            {
                // Default to UTC if offset is valid i.e. offsets are in the range (+- UTC)
                if (relTimeSpan.Hours <= 18 && (relTimeSpan.Minutes % 5) == 0 && relTimeSpan.Seconds == 0)
                {
                    // Reached when the hours part of the offset is at most 18, the minutes are a
                    // multiple of 5 and no seconds remain; -19800 seconds (5 h 30 min) qualifies,
                    // while 3630 seconds (1 h 0 min 30 s) fails on the seconds.
                    name = utcString;
                    localAbbr = utcString;
                }
                else
                {
                    timeZone = Configuration.TimeZones.None;
                }
            }

            // Both labels must be present before a defined record is built.
            if ((!string.IsNullOrEmpty(name)) && (!string.IsNullOrEmpty(localAbbr)))
            {
                // eTimeZone keeps the passed value, so a bare offset is returned with whatever
                // enum value its packed code was cast to, and Index is the caller's index rather
                // than one re-read from the code.
                return new Configuration.TimeZoneInfo()
                {
                    eTimeZone = timeZone,
                    Bias = bias,
                    Name = name,
                    LocalAbbreviation = localAbbr,
                    UTCAbbreviation = utcString,
                    IsDaylightSavingsTime = dst,
                    Index = index
                };
            }

            // Same shape as the default in ReadTimeZoneByKey, so callers can recognise an
            // undefined zone by eTimeZone None; Index -1 alone does not identify it, since the
            // local-zone record uses -1 too.
            return new Configuration.TimeZoneInfo()
            {
                eTimeZone = Configuration.TimeZones.None,
                Bias = 0,
                Name = Properties.Resources.UndefinedTimeZone,
                LocalAbbreviation = Properties.Resources.None,
                UTCAbbreviation = Properties.Resources.None,
                IsDaylightSavingsTime = false,
                Index = -1
            };
        }

        /// <summary>
        /// Immutable pair of abbreviations for one Windows zone, set only by the constructor and
        /// exposed through read-only properties.
        /// </summary>
        private struct MTString
        {
            private string mtSummerTime;  // Can be blank
            private string mtWinterTime;

            /// <summary>
            /// Parameters are ordered winter then summer, matching the table entries; swapping them
            /// would report the wrong abbreviation for the season.
            /// </summary>
            internal MTString(string winterTime, string summerTime)
            {
                mtWinterTime = winterTime;
                mtSummerTime = summerTime;
            }

            internal string WinterTime
            {
                get { return mtWinterTime; }
            }

            /// <summary>
            /// Empty for zones listed without a daylight abbreviation;
            /// GetSystemTimezoneAbbreviation checks for this before using it.
            /// </summary>
            internal string SummerTime
            {
                get { return mtSummerTime; }
            }
        }
    }
}
