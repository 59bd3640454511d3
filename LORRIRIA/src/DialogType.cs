namespace LORRIRIA
{
    /// <summary>
    /// Types of dialog windows.
    /// </summary>
    public enum DialogType
    {
        /// <summary>
        /// Alarm rules.
        /// </summary>
        AlarmRules,

        /// <summary>
		/// Real-time start settings.
        /// </summary>
        RealtimeStart
    }
}
