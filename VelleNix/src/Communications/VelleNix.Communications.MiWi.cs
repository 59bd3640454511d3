namespace VelleNix.Communications
{
    using global::System;

    /// <summary>
    /// Values are single bits (1, 2, 8), so interfaces combine with a bitwise or; 4 is not
    /// assigned.
    /// </summary>
    [Flags]
    public enum SearchInterfaces
    {
        None = 0x0,
        /// <summary>
        /// Look for WinMeter and HID tools in the very fast search.
        /// If devices need further initialization, they will be detected in the Current Search.
        /// </summary>
        COM = 0x1,
        /// <summary>
        /// Look for all HID devices in the system.
        /// </summary>
        USB = 0x2,
        /// <summary>
        /// Look for all Bluetooth devices in the system.
        /// </summary>
        Bluetooth = 0x8
    }

    /// <summary>
    /// Each member's value equals its rate, so casting to int gives the rate directly, e.g. br9600
    /// is 9600.
    /// </summary>
    internal enum eBaudRates
    {
        br600 = 600,
        br1200 = 1200,
        br2400 = 2400,
        br4800 = 4800,
        br9600 = 9600,
        br19200 = 19200,
        br28800 = 28800,
        br38400 = 38400,
        br57600 = 57600,
        br115200 = 115200,
        br125000 = 125000,
        br230400 = 230400,
        br250000 = 250000,
        br460800 = 460800,
        br500000 = 500000,
        br921600 = 921600,
        br1000000 = 1000000
    }

    internal delegate void MonitorEvent(byte[] data);
}
