namespace VelleNix.Configuration
{
    using MTCommon;

    /// <summary>
    /// Trigger edge types.
    /// </summary>
    public enum TriggerEdge
    {
        /// <summary>
        /// Falling edge of the trigger signal.
        /// </summary>
        [LocalizableDescription("Falling", typeof(Properties.Resources))]
        Falling,
        /// <summary>
        /// Rising edge of the trigger signal.
        /// </summary>
        [LocalizableDescription("Rising", typeof(Properties.Resources))]
        Rising
    }
}
