namespace VelleNix.Configuration
{
    /// <summary>
    /// Trigger modes.
    /// </summary>
    public enum TriggerMode
    {
        /// <summary>
        /// No trigger.  No external trigger will be used to start the device logging automatically.
        /// </summary>
        None,
        /// <summary>
        /// Single edge trigger.  Device will start logging after a single edge is detected.
        /// </summary>
        Simple,
        /// <summary>
        /// Window trigger.  Device will start logging when the trigger values are no longer between the trigger window low and high values.
        /// </summary>
        Window,
        /// <summary>
        /// Two point trigger. Device will start logging when the two triggered values are outside of the window low and high values.
        /// </summary>
        TwoPoint
    }
}
