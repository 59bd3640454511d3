using System;

namespace VelleNix.Communications.OctPro
{
    /// <summary>
    /// Start and stop trigger types
    /// </summary>
    [Flags]
    internal enum TriggerTypes
    {
        /// <summary>
        /// No trigger
        /// </summary>
        NoTrigger = 0x00,

        /// <summary>
        /// Bits 0x01 to 0x08 set start trigger conditions and bits 0x10 to 0x80 set stop trigger
        /// conditions, so one start and one stop condition can be combined in one byte.
        /// </summary>
        StartTriggerRisingEdge = 0x01,

        StartTriggerFallingEdge = 0x02,

        StartTriggerHighLevel = 0x04,

        StartTriggerLowLevel = 0x08,

        StopTriggerRisingEdge = 0x10,

        StopTriggerFallingEdge = 0x20,

        StopTriggerHighLevel = 0x40,

        StopTriggerLowLevel = 0x80
    }
}
