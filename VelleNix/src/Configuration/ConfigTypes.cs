namespace VelleNix.Configuration
{
    /// <summary>
    /// No member has an explicit value, so each number is the member's position counted from 0. For
    /// example, DeviceStatus is 0, SerialNumber 17, LoRaHeartbeatInterval 72 and MaxValue 76.
    /// Inserting, removing or reordering a member shifts every later number. That changes any
    /// setting code stored or sent as an integer. Adding new settings just before MaxValue keeps
    /// the existing numbers fixed. MaxValue is not a setting itself. It equals the count of
    /// settings, 76, so it can bound a loop or size an array indexed by setting.
    /// </summary>
    public enum ConfigTypes
    {
        /// <summary>
        /// Status
        /// </summary>
        DeviceStatus,
        /// <summary>
        /// Start Address
        /// </summary>
        Address,
        /// <summary>
        /// Wrap Mode
        /// </summary>
        Wrap,
        /// <summary>
        /// Trigger Count
        /// </summary>
        TriggerCount,
        /// <summary>
        /// Channels Enabled
        /// </summary>
        ChannelEnable,
        /// <summary>
        /// Channels Visable
        /// </summary>
        ChannelVisible,
        /// <summary>
        /// Power Settings
        /// </summary>
        PowerStatus,
        /// <summary>
        /// Display Settings
        /// </summary>
        DisplayStatus,
        /// <summary>
        /// Start Time Zone
        /// </summary>
        LaunchDateTimeZone,
        /// <summary>
        /// Device Clock Time
        /// </summary>
        Clock,
        /// <summary>
        /// Start Delay
        /// </summary>
        StartDelay,
        /// <summary>
        /// Start Timer
        /// </summary>
        StartTimer,
        /// <summary>
        /// Start Date
        /// </summary>
        StartDate,
        /// <summary>
        /// Stop Date
        /// </summary>
        StopDate,
        /// <summary>
        /// Stop Address
        /// </summary>
        StopAddress,
        /// <summary>
        /// Sample Interval
        /// </summary>
        ReadingRate,
        /// <summary>
        /// Battery Replacement Date
        /// </summary>
        BatteryTimer,
        /// <summary>
        /// Serial Number
        /// </summary>
        SerialNumber,
        /// <summary>
        /// Device Id
        /// </summary>
        DeviceID,
        /// <summary>
        /// Extended Id
        /// </summary>
        ExtendedID,
        /// <summary>
        /// Password
        /// </summary>
        Password,
        /// <summary>
        /// Calibration Setting
        /// </summary>
        CalibrationID,
        /// <summary>
        /// Calibration Date
        /// </summary>
        CalibrationDate,
        /// <summary>
        /// Linearisation Settings
        /// </summary>
        Linearisation,
        /// <summary>
        /// Special Setting
        /// </summary>
        SpecialDeviceType,
        /// <summary>
        /// Alarm Settings
        /// </summary>
        AlarmSettings,
        /// <summary>
        /// Gain
        /// </summary>
        RangeSelect,
        /// <summary>
        /// External Trigger Setting
        /// </summary>
        TriggerSettings,
        /// <summary>
        /// Engineering Unit Status
        /// </summary>
        EngineeringUnitsStatus,
        /// <summary>
        /// Channel Names
        /// </summary>
        ChannelNames,
        /// <summary>
        /// Wireless Enabled
        /// </summary>
        WirelessStatus,
        /// <summary>
        /// Hardware Revision 
        /// </summary>
        HardwareRevision,
        /// <summary>
        /// Enhanced Error Code
        /// </summary>
        EnhancedErrorCode,
        /// <summary>
        /// The amount of time the device has been on
        /// </summary>
        UpTime,
        /// <summary>
        /// The number of times the device has booted up
        /// </summary>
        BootCounts,
        /// <summary>
        /// The amount of time the device has been on since the last power cycle
        /// </summary>
        AwakeTime,
        /// <summary>
        /// The total number of logs ever taken by the device
        /// </summary>
        LifeTimeReadings,
        /// <summary>
        /// Number specifying the LorriRia's hardware as a USB or PCB device
        /// </summary>
        PcbType,
        /// <summary>
        /// The date of the last factory calibration as YY/MM/DD
        /// </summary>
        FactoryCalibrationDate,
        /// <summary>
        /// The logger's display board hardware revision
        /// </summary>
        DisplayBoardHardwareRevision,
        /// <summary>
        /// The logger's display board software revision
        /// </summary>
        DisplayBoardSoftwareRevision,
        /// <summary>
        /// The software's kernel version number
        /// </summary>
        KernelVersion,
        /// <summary>
        /// The logger's shock recording mode
        /// </summary>
        ShockRecordingMode,
        /// <summary>
        /// The number of errors the device's real time clock has experienced
        /// </summary>
        RealTimeClockErrorCount,
        /// <summary>
        /// The number of errors the device's temperature/humidity sensor has experienced
        /// </summary>
        TemperatureHumidityErrorCount,
        /// <summary>
        /// The number of errors the device's sensors have encountered during initialization
        /// </summary>
        SensorInitializationErrorCount,
        /// <summary>
        /// The number of errors the device's pressure sensor has experienced
        /// </summary>
        PressureErrorCount,
        /// <summary>
        /// The number of errors the device's battery gauge has encountered
        /// </summary>
        GasGaugeErrorCount,
        /// <summary>
        /// The number of generic errors (errors that don't fall in a specific category) the device has experience
        /// </summary>
        GenericErrorCount,
        /// <summary>
        /// The number of errors the device's ROM has experienced
        /// </summary>
        EepromErrorCount,
        /// <summary>
        /// The number of errors the device's flash memory has experienced
        /// </summary>
        FlashErrorCount,
        /// <summary>
        /// The number of errors the device's ferecast low post threshold
        /// </summary>
        LowGErrorCount,
        /// <summary>
        /// The number of errors the device's high gs post threshold
        /// </summary>
        HighGErrorCount,
        /// <summary>
        /// The number of times the device's battery has been charged
        /// </summary>
        ChargerErrorCount,
        /// <summary>
        /// The number of errors the device's analog to digital converter has experienced
        /// </summary>
        AdcErrorCount,
        /// <summary>
        /// The number of times the device has gotten a hard reset
        /// </summary>
        HardResetCount,
        /// <summary>
        /// The number of times the device has gotten a soft reset
        /// </summary>
        SoftResetCount,
        /// <summary>
        /// The number of times the device's firmware has reset in error
        /// </summary>
        FirmwareErrorResetCount,
        /// <summary>
        /// The network key used for wireless communication and readings
        /// </summary>
        NetworkKey,
        /// <summary>
        /// The mac address used for wireless communication and readings
        /// </summary>
        ReceiverMacAddress,
        /// <summary>
        /// The RFC1000's firmware version as the count of commits from the base version 4.4 (i.e. if the version number is 4.4.150, 150 is the downloaded value)
        /// </summary>
        BuildRevision, //New
        /// <summary>
        /// Signal strength
        /// </summary>
        Rssi, //New
        /// <summary>
        /// Device's ID number : ECM8000-14-XXXXXXXXX
        /// </summary>
        SecondarySerialNumber, //New

        #region LoRa related

        // hardware and firmware revision read out
        LoRaFirmwareRevision, //Was 18 now combined with HardwareRevision

        // gateway settings as a bitmask
        LoRaSettings, //New

        // logger settings registers                                                                                                 //byte offset
        LoRa900MHzErrorCount,       //Was 49   -> 66
        /// <summary>
        /// The right-hand numbers are byte offsets in the logger's settings data, not these
        /// members' enum values. For example, LoRa900MHzErrorCount is enum value 65 but sits at
        /// byte 66. Each of the three error counts is one byte, hence offsets 66, 67 and 68 in a
        /// row.
        /// </summary>
        LoRa800MHzErrorCount,       //Was 50   -> 67
        LoRaLoggerErrorCount,       //Was 51   -> 68
        /// <summary>
        /// LoRaLoggerInformation is two bytes from offset 69, read as flags in bits 9 to 15 as
        /// listed in the notes below. Bits 0 to 8 are unused.
        /// </summary>
        LoRaLoggerInformation,      //Was 52   -> 69
        LoRaTxAddress,              //Was N/A  -> 82
        /// <summary>
        /// LoRaPassword2 is 16 bytes from offset 86, so it ends at byte 101. The next offset is 86
        /// + 16 = 102.
        /// </summary>
        LoRaPassword2,              //Was N/A  -> 86
        //                                             -> 102
        LoRaTransmitInterval,      //New
        /// <summary>
        /// No byte offset is listed for the two interval settings. The notes below give each as 4
        /// bytes.
        /// </summary>
        LoRaHeartbeatInterval,     //New
        #endregion

        // Version read-outs of the OctPro and DAQ Xplorer boards.
        FirmwareRevision,
        DigitalHardwareVersion,
        DigitalSoftwareVersion,

        /// <summary>
        /// Max Value
        /// </summary>
        MaxValue
    }

    #region Byte offset notes
    //  G4 offset on logger - gateway communication
    //
    //  from above:
    //
    //  LoRaFirmwareRevision: 2 bytes ((float)FIRMWARE_VER | ((float)FIRMWARE_REV / 100))
    //
    //  settings bitmask
    //    bit 0: logger comm status
    //    bit 1: logger filter status
    //    bit 2: debug printf status
    //    bit 3: 1 = frequency bypass, 0 = frequency normal operation
    //    bit 4: reset default frequency after reset
    //    bit 5-7: unused
    //
    //  LoRa900MHzErrorCount: 1 byte
    //  LoRa800MHzErrorCount: 1 byte
    //  LoRaLoggerErrorCount: 1 byte
    //  LoRaLoggerInformation: 2 bytes
    //    bit 15 = logger sending data
    //    bit 14 = logger receiving data
    //    bit 13 = logger successfully received data
    //    bit 12 = logger awaiting user config data
    //    bit 11 = logger awaiting registration or pairing
    //    bit 10 = logger user configed
    //    bit 9  = logger awaiting default frequency setting
    //    bit 0-8: unused
    //  LoRaTxAddress: 16 bytes
    //  LoRaPassword2: 16 bytes
    //
    //  LoRaTransmitInterval: 4 bytes
    //  LoRaHeartbeatInterval: 4 bytes
    //
    #endregion
}
