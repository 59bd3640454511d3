namespace VelleNix.Communications.OctPro
{
    /// <summary>
    /// Define the type of mode of relay output
    /// </summary>
    public enum AlarmRelayType : byte
    {
        /// <summary>
        /// Open: No connection between COM and NO, and connection between COM and NC
        /// </summary>
        Open = 0,
        /// <summary>
        /// Closed: Connection between COM and NO, and no connection between COM and NC
        /// </summary>
        Closed = 1
    }
}
