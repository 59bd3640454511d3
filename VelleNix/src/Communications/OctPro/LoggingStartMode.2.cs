namespace VelleNix.Communications.OctPro
{
    /// <summary>
    /// Logging start mode.
    /// If more than one is selected when sent down to the device, 
    /// 1) Logging with no trigger is the highest precedence
    /// 2) StopOnTriggerEvent is second highest precedence
    /// 3) Trigger Mode
    /// 
    /// Display has separate logic when sent to device. 
    /// For display only, you should not have LoggingNoTrigger or StopOnExternalTrigger in the logging start mode.
    /// Also, display only is not selectable by user, since we provide users with Start(), Stop()
    /// </summary>
    internal enum LoggingStartMode
    {
        /// <summary>
        /// None
        /// </summary>
        None = 0x00,

        /// <summary>
        /// Log with no triggers
        /// </summary>
        LoggingNoTrigger = 0x01,

        /// <summary>
        /// Display/Render
        /// </summary>
        Display = 0x02,

        /// <summary>
        /// Stop Logging when External trigger detected.
        /// Device hooked up to start trigger does not require both flags to be specified.
        /// Only the device hooked up to the stop trigger needs it.
        /// </summary>
        StopOnExternalTriggerEvent = 0x04
    }
}
