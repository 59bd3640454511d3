using System;

namespace VelleNix.Configuration
{
    /// <summary>
    /// Specifies when to update the configuration
    /// </summary>
    [Flags]
    public enum UpdateOn
    {
        /// <summary>
        /// No Channels
        /// </summary>
        Never = 0x00,

        /// <summary>
        /// When device is started
        /// </summary>
        Start = 0x01,

        /// <summary>
        /// When the configuration is uploaded
        /// </summary>
        Configuration = 0x02,

        /// <summary>
        /// While the device is running
        /// </summary>
        WhileRunning = Start | Configuration
    }
}
