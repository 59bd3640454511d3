namespace VelleNix.Communications.OctPro
{
    using System;

    /// <summary>
    /// Types for triggers responses.
    /// </summary>
    [FlagsAttribute]
    internal enum TriggerTypes
    {
        /// <summary>
        /// The device will start logging at the time of the downloads does not support any trigger.
        /// </summary>
        NoTrigger = 0x0000,
        /// <summary>
        /// Device will have open collector configured to sink current on the rising edge of a logging start event.
        /// </summary>
        StartTriggerRisingEdge = 0x0001,
        /// <summary>
        /// Device will have open collector configured to sink current on the falling edge of a logging start event.
        /// </summary>
        StartTriggerFallingEdge = 0x0002,
        /// <summary>
        /// Device will have open collector configured to sink current on the high level of a logging start event.
        /// </summary>
        StartTriggerHighLevel = 0x0004,
        /// <summary>
        /// Device will have open collector configured to sink current on the low level of a logging start event.
        /// </summary>
        StartTriggerLowLevel = 0x0008,
        /// <summary>
        /// Device will have open collector configured to sink current on the rising edge of a logging stop event.
        /// </summary>
        StopTriggerRisingEdge = 0x0010,
        /// <summary>
        /// Device will have open collector configured to sink current on the falling edge of a logging stop event.
        /// </summary>
        StopTriggerFallingEdge = 0x0020,
        /// <summary>
        /// Device will have open collector configured to sink current on the high level of a logging stop event.
        /// </summary>
        StopTriggerHighLevel = 0x0040,
        /// <summary>
        /// Device will have open collector configured to sink current on the low level of a logging stop event.
        /// </summary>
        StopTriggerLowLevel = 0x0080
    }
}
