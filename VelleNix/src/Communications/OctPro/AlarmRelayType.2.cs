namespace VelleNix.Communications.OctPro
{
    /// <summary>
    /// Methods of turning alarm relay on/off
    /// </summary>
    public enum AlarmRelayType : byte
    {
        /// <summary>
        /// Set alarm output to '1' immediately when any channel goes to an alarm state
        /// </summary>
        Open = 0x0,
        /// <summary>
        /// Set alarm output to '0' immediately when any channel goes to an alarm state
        /// </summary>
        Closed = 0x1
    }
}
