namespace VelleNix.Communications.Bluetooth.Smp
{
    /// <summary>
    /// The underlying type is ushort, so ids from 0 to 65535 fit; the named ones are 0 to 10, 63
    /// and 64.
    /// </summary>
    internal enum McuMgrGroup : ushort
    {
        /// <summary>
        /// Real-time OS-level commands.
        /// </summary>
        OS = 0,
        /// <summary>
        /// Image firmware upgrade commands.
        /// </summary>
        Image = 1,
        /// <summary>
        /// Statistics commands.
        /// </summary>
        Statistics = 2,
        /// <summary>
        /// For setting and retrieving config settings.
        /// </summary>
        Settings = 3,
        /// <summary>
        /// Logging backends.
        /// </summary>
        Log = 4,
        /// <summary>
        /// Triggering crash events on the device.
        /// </summary>
        Crash = 5,
        /// <summary>
        /// Split app and loader images.
        /// </summary>
        SplitImage = 6,
        /// <summary>
        /// Custom test command.
        /// </summary>
        Run = 7,
        /// <summary>
        /// File system upload/download commands.
        /// </summary>
        FileSystem = 8,
        /// <summary>
        /// Shell command execution over buffer.
        /// </summary>
        Shell = 9,
        /// <summary>
        /// Zephyr authors use this for non-standard commands.
        /// </summary>
        Enumeration = 10,
        /// <summary>
        /// Custom group IDs must be higher than this value.
        /// </summary>
        UserDefined = 64, 
        /// <summary>
        /// This is 63, one below UserDefined, though declared after it. Declaration order here does
        /// not follow value order, and 11 to 62 are unnamed.
        /// </summary>
        ZephyrBasicGroup = 63,
        
    }
}
