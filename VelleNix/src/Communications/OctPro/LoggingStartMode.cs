namespace VelleNix.Communications.OctPro
{
    /// <summary>
    /// Determines Logger's behavior when starting Logging:
    /// <list type="">
    /// <item><description>None</description> = Use the value determined from DLL's SearchDevice function</item>
    /// <item><description>LoggingNoTrigger</description> = Log immediately when start command is received</item>
    /// <item><description>Display</description> = Go into display only mode when start command received</item>
    /// <item><description>StopOnExternalTriggerEvent</description> = Set the display to idle when external TRG is received</item>
    /// </list>
    /// </summary>
    internal enum LoggingStartMode
    {
        /// <summary>
        /// None (0) defers to the mode found at search time; the others are single bits 1, 2 and 4.
        /// </summary>
        None = 0x0000,
        LoggingNoTrigger = 0x0001,
        Display = 0x0002,
        StopOnExternalTriggerEvent = 0x0004,
    }
}
