namespace VelleNix
{
    /// <summary>
    /// First byte of a command frame: what the device is asked to do. Where two names stand for
    /// the same command (the DEVICE_COMMAND_* names and the newer names) they share one value.
    /// Values the tree gives: EnterBootloader 0x58 (Bootloader.cs sends it as (COMCommand)0x58),
    /// fresh-air CO2 calibration 0x41 and nitrogen CO2 calibration 0x4E (WCO2RHTempOffline).
    /// The other values are not in the tree; they are numbered here in order and must be checked
    /// against the device protocol.
    /// </summary>
    internal enum COMCommand : byte
    {
        DEVICE_COMMAND_WAKE = 0x01,
        DEVICE_COMMAND_GET_MODEL_INFORMATION = 0x02,
        GetModelInfo = DEVICE_COMMAND_GET_MODEL_INFORMATION,
        DEVICE_COMMAND_GET_CONFIG = 0x03,
        GetConfiguration = DEVICE_COMMAND_GET_CONFIG,
        DEVICE_COMMAND_READ_PACKET = 0x04,
        ReadPacket = DEVICE_COMMAND_READ_PACKET,
        DEVICE_COMMAND_ERASE = 0x05,
        DEVICE_COMMAND_REALTIME_READ_REQ = 0x06,
        ReadValue = DEVICE_COMMAND_REALTIME_READ_REQ,
        DEVICE_COMMAND_WRITE_CALIBRATION = 0x07,
        WriteCalibration = DEVICE_COMMAND_WRITE_CALIBRATION,
        DEVICE_COMMAND_SET_ALARM_SETTINGS = 0x08,
        WriteAlarmSettings = DEVICE_COMMAND_SET_ALARM_SETTINGS,
        DEVICE_COMMAND_WRITE_ENGINEERING_UNITS = 0x09,
        DEVICE_COMMAND_SET_SERIAL_NUMBER = 0x0A,
        DEVICE_COMMAND_WRITE_EEPROM_DATA = 0x0B,
        DEVICE_COMMAND_GET_EEPROM_INFORMATION = 0x0C,
        ReadReadings = 0x0D,
        Reset = 0x0E,
        DDReset = 0x0F,
        DD1 = 0x10,
        CRC = 0x11,
        WriteReadingRate = 0x12,
        WriteRTDType = 0x13,
        WriteClock = 0x14,
        WriteDisplayStatus = 0x15,
        WriteTriggerSettings = 0x16,
        WriteStopDate = 0x17,
        WriteStopAddress = 0x18,
        WriteStartDelay = 0x19,
        WriteStartDate = 0x1A,
        WritePassword = 0x1B,
        WriteLaunchDateTimezone = 0x1C,
        WriteChannelVisible = 0x1D,
        WriteChannelEnable = 0x1E,
        WriteWirelessStatus = 0x1F,
        WriteShockRecordingMode = 0x20,
        WriteRangeSelect = 0x21,
        WriteExtendedID = 0x22,
        WriteDeviceID = 0x23,
        WriteChannelNames = 0x24,
        ToggleBatteryTimer = 0x25,
        ToggleConfig = 0x26,
        DisplayImage = 0x27,
        PlaySong = 0x28,
        BeepMe = 0x29,
        SendPacket = 0x2A,
        GetNetworkInfo = 0x2B,
        TIWIRAWMRFDUMP = 0x2C,
        BTEMP_BLOCK_BUTTONS = 0x2D,
        BTLCDToggleBlockedButtons = BTEMP_BLOCK_BUTTONS,
        BTEMPLCD_TOGGLE_UNIT = 0x2E,
        BTLCDToggleLCDUnit = BTEMPLCD_TOGGLE_UNIT,
        LoRaModuleCommand = 0x2F,
        LoRaDeviceCommand = 0x30,
        LoRaValidatedDeviceCommand = 0x31,
        FRESH_AIR_CALIBRATION = 0x41,
        CO2CalibrationLowerCO2RateLevelToFreshAir = FRESH_AIR_CALIBRATION,
        NITROGEN_CALIBRATION = 0x4E,
        CO2CalibrationLowerCO2RateLevelToNitrogen = NITROGEN_CALIBRATION,
        EnterBootloader = 0x58,
    }

    /// <summary>
    /// Byte a device answers the wake command with; it names the command set the device speaks.
    /// </summary>
    internal enum WakeResponse : byte
    {
        AA_101 = 0xAA,
        BB_2000Unprotected = 0xBB,
        CC_2000Protected = 0xCC,
    }
}
