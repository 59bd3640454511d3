/*
 * Plain value struct that groups a time zone's enum, bias, names, abbreviations, daylight-saving
 * flag and index. It has no logic, and as a struct it is copied on assignment.
 */
namespace VelleNix.Configuration
{
    /// <summary>
    /// Representation of time zone information
    /// </summary>
    internal struct TimeZoneInfo
    {
        #region Properties

        internal TimeZones eTimeZone { get; set; }

        internal int Bias { get; set; }

        internal string Name { get; set; }

        internal string LocalAbbreviation { get; set; }

        internal string UTCAbbreviation { get; set; }

        internal bool IsDaylightSavingsTime { get; set; }

        internal int Index { get; set; }

        #endregion Properties
    }
}
