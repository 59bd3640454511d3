namespace VelleNix.Configuration
{
    using System;

    /// <summary>
    /// Determines when an update will be communicated to the Device.
    /// </summary>
    [Flags]
    public enum UpdateOn
    {
        /// <summary>
        /// Parameter will never update.
        /// </summary>
        Never = 0x0,
        /// <summary>
        /// Parameter will update on start-logging only.
        /// </summary>
        Start = 0x1,
        /// <summary>
        /// Parameter will update on change.
        /// </summary>
        Configuration = 0x2,
        /// <summary>
        /// Parameter will update on while running.
        /// </summary>
        WhileRunning = 0x3
    }
}
