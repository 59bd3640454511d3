using System;

namespace VelleNix.Communications.OctPro
{
    /// <summary>
    /// Logging Status
    /// </summary>
    [Flags]
    internal enum LoggingStatus
    {
        /// <summary>
        /// Device is not logging. Device is waiting to be started
        /// </summary>
        Stopped = 0x00,

        /// <summary>
        /// Device is Logging (after start trigger is met or if it is not a triggered device).
        /// </summary>
        Logging = 0x01,

        /// <summary>
        /// Display mode only
        /// </summary>
        Display = 0x02,

        /// <summary>
        /// Start Trigger has been detected. Only when sampling after start trigger is detected.
        /// Device is still logging and will stop when stop trigger is detected
        /// </summary>
        StartTriggerDetected = 0x04,

        /// <summary>
        /// Stop Trigger Detected.
        /// Device will stop logging now. Either status will be disabled or Xfers Done will be set
        /// </summary>
        StopTriggerDetected = 0x08,
    }
}
