/*
 * A mutable value type that holds one time zone's settings: the zone value, an integer bias, a
 * name, local and UTC abbreviations, a daylight-saving flag and an index. Each property reads or
 * writes its own backing field directly, with no validation, conversion or change notification.
 */
namespace VelleNix.Configuration
{
    using System;
    /// <summary>
    /// As a struct, each assignment or by-value pass makes an independent copy, so setting a
    /// property on a copy leaves the original unchanged. A default instance has zero numbers, a
    /// false flag and null strings.
    /// </summary>
    internal struct TimeZoneInfo
    {
        private TimeZones _timeZone;
        /// <summary>
        /// Stored exactly as given; no range is enforced here, so negative values are kept as well.
        /// </summary>
        private int _bias;
        private string _name;
        private string _localAbbreviation;
        private string _utcAbbreviation;
        private bool _isDaylightSavingsTime;
        private int _index;
        internal TimeZones eTimeZone
        {
            get
            {
                return _timeZone;
            }
            set
            {
                _timeZone = value;
            }
        }
        internal int Bias
        {
            get
            {
                return _bias;
            }
            set
            {
                _bias = value;
            }
        }
        internal string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }
        internal string LocalAbbreviation
        {
            get
            {
                return _localAbbreviation;
            }
            set
            {
                _localAbbreviation = value;
            }
        }
        internal string UTCAbbreviation
        {
            get
            {
                return _utcAbbreviation;
            }
            set
            {
                _utcAbbreviation = value;
            }
        }
        internal bool IsDaylightSavingsTime
        {
            get
            {
                return _isDaylightSavingsTime;
            }
            set
            {
                _isDaylightSavingsTime = value;
            }
        }
        internal int Index
        {
            get
            {
                return _index;
            }
            set
            {
                _index = value;
            }
        }
    }
}
