namespace VelleNix.Communications.OctPro
{
    using System;

    /// <summary>
    /// Statuses for Logging Operations.
    /// </summary>
    [Flags]
    internal enum LoggingStatus
    {
        /// <summary>
        /// DEVICE IS NOT LOGGING.
        /// </summary>
        Stopped = 0x0,
        /// <summary>
        /// DEVICE IS LOGGING.
        /// </summary>
        Logging = 0x0001,
        /// <summary>
        /// DEVICE IS IN A DISPLAY MODE.
        /// </summary>
        Display = 0x0002,
        /// <summary>
        /// THE DEVICE HAS RECEIVED A MT_START_TRIGGER_DETECTED COMMAND.
        /// </summary>
        StartTriggerDetected = 0x0004,
        /// <summary>
        /// THE DEVICE HAS RECEIVED A MT_STOP_TRIGGER_DETECTED COMMAND.
        /// </summary>
        StopTriggerDetected = 0x0008
    }
}
