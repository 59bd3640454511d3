/*
 * Collects general enumerations for search options, distance units, e-mail setup, graph naming,
 * device buttons, themes, save choices and time display. Most LocalizableDescription attributes
 * here pass a resource key name and the Properties.Resources type to look it up in. Flags enums
 * use power-of-two values so that options combine bitwise.
 */
namespace LORRIRIA
{
    using System;
    using MTCommon;

    /// <summary>
    /// None is zero, so the empty combination has its own description; ID | Type gives 5.
    /// </summary>
    [Flags]
    public enum DeviceSearchOptions
    {
        [LocalizableDescription("NoPreference", typeof(Properties.Resources))]
        None = 0,
        [LocalizableDescription("DeviceID", typeof(Properties.Resources))]
        ID = 1,
        [LocalizableDescription("SerialNo", typeof(Properties.Resources))]
        Serial = 2,
        [LocalizableDescription("Model", typeof(Properties.Resources))]
        Type = 4
    }

    public enum DialogType
    {
        AlarmRules,
        RealtimeStart
    }

    public enum DisplayDistanceUnit
    {
        [LocalizableDescription("Centimeters", typeof(Properties.Resources))]
        Centimeters,
        [LocalizableDescription("Millimeters", typeof(Properties.Resources))]
        Millimeters,
        [LocalizableDescription("Inches", typeof(Properties.Resources))]
        Inches
    }

    public enum EmailConfigType
    {
        [LocalizableDescription("SMTP", typeof(Properties.Resources))]
        SMTP,
        [LocalizableDescription("Exchange", typeof(Properties.Resources))]
        Exchange
    }

    /// <summary>
    /// There is no zero member, so a value with nothing included has no name; Serial | DownloadDate
    /// gives 10.
    /// </summary>
    [Flags]
    internal enum GraphNamingInclude
    {
        Type = 1,
        Serial = 2,
        ID = 4,
        DownloadDate = 8
    }

    internal enum GraphNamingMethod
    {
        [LocalizableDescription("None", typeof(Properties.Resources))]
        None,
        [LocalizableDescription("Prompt", typeof(Properties.Resources))]
        Prompt,
        [LocalizableDescription("Automatic", typeof(Properties.Resources))]
        Automatic
    }

    /// <summary>
    /// Each value is a single bit, but the bits don't follow declaration order: F1 is 32 while F3
    /// is 1. Without a Flags attribute, a combination such as OK | Escape (12) prints as a number.
    /// </summary>
    public enum LCDButton
    {
        F1 = 32,
        F2 = 16,
        F3 = 1,
        F4 = 2,
        Up = 64,
        Down = 128,
        OK = 8,
        Escape = 4
    }

    /// <summary>
    /// Values are explicit and not contiguous, so casting an integer gives a named theme only for
    /// 2, 7, 8 and 16.
    /// </summary>
    internal enum LegacyThemeName
    {
        HighContrast = 2,
        MetroDark = 7,
        MetroLight = 8,
        MetroWhite = 16
    }

    public enum PulseInterval
    {
        [LocalizableDescription("None", typeof(Properties.Resources))]
        None,
        [LocalizableDescription("Second", typeof(Properties.Resources))]
        Second,
        [LocalizableDescription("Minute", typeof(Properties.Resources))]
        Minute,
        [LocalizableDescription("Hour", typeof(Properties.Resources))]
        Hour,
        [LocalizableDescription("Day", typeof(Properties.Resources))]
        Day
    }

    /// <summary>
    /// None is zero, and Title | Comment gives 3.
    /// </summary>
    [Flags]
    public enum ReportSearchOptions
    {
        [LocalizableDescription("NoPreference", typeof(Properties.Resources))]
        None = 0,
        [LocalizableDescription("Title", typeof(Properties.Resources))]
        Title = 1,
        [LocalizableDescription("Comment", typeof(Properties.Resources))]
        Comment = 2
    }

    public enum SaveDecision
    {
        NoSave,
        SaveToDB,
        SaveToFile
    }

    public enum SearchMode
    {
        Instant,
        Delayed
    }

    public enum SerialDirection
    {
        PCTransmit,
        PCReceive
    }

    public enum TimeFormat
    {
        System,
        Force24Hour
    }
}
