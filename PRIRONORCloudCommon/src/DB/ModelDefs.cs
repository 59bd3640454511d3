using System;

namespace PRIRONOR.Cloud.Common.DB.ModelDefs
{
    /// <summary>
    /// Bits of a user's flags column. Unset is a bit of its own (cleared with Active when a user
    /// is made inactive); SetUserFlags makes God imply Production, Production imply Admin and Admin
    /// imply LoggerAdmin.
    /// </summary>
    [Flags]
    public enum UserFlags
    {
        Unset = 1 << 0,
        Active = 1 << 1,
        Admin = 1 << 2,
        LoggerAdmin = 1 << 3,
        Production = 1 << 4,
        God = 1 << 5,
        PwdResetRequired = 1 << 6,
        PwdResetInitiated = 1 << 7,
    }

    [Flags]
    public enum AcctFlags
    {
        Active = 1 << 0,
        Basic = 1 << 1,
        BasicPlus = 1 << 2,
        Demo = 1 << 3,
    }

    public enum AcctMigrationStatus
    {
    }

    /// <summary>
    /// State of a cloud logger. 0 is no state yet (LoggerInfo does not mark such a logger
    /// Disconnected), so the named states start at 1.
    /// </summary>
    public enum LoggerStates : byte
    {
        Running = 1,
        Stopped,
        RealTime,
        NoReadings,
        Disconnected,
    }

    public static class Alarm
    {
        public enum Types
        {
        }

        public enum Triggers
        {
        }

        public enum Qualifiers
        {
        }

        public enum ContactTypes
        {
        }
    }

    public enum RelayTaskStates
    {
    }

    public enum RelayTaskTypes
    {
        ClaimLogger,
        ReleaseLogger,
        RenameLogger,
        StartLogger,
        StopLogger,
    }

    /// <summary>
    /// Quantity a logger channel measures, as the cloud groups units.
    /// </summary>
    public enum UnitTypeGroup
    {
        Temperature,
        Humidity,
        AbsolutePressure,
        GaugePressure,
        Voltage,
        Current,
        CO2,
        pH,
        pHVoltage,
        Pulses,
        Shock,
        State,
        WaterLevel,
    }

    public enum MiWiLoggerOwner
    {
    }
}
