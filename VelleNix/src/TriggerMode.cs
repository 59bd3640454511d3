namespace VelleNix
{
    /// <summary>
    /// Defines the modes of logging criterions. 
    /// </summary>
    public enum TriggerMode
    {
        /// <summary>
        ///   Trigger mode is not used
        /// </summary>
        None,

        /// <summary>
        ///   Logging starts when recorded reading meets trigger limits.
        /// </summary>
        Simple,

        /// <summary>
        ///   Logging starts when recorded reading meets either start trigger limit.
        ///   Logging stops when recorded reading meets either stop trigger limit.
        /// </summary>
        Window,

        /// <summary>
        ///   Logging starts when recorded reading meets trigger limit.
        ///   Logging stops when a sequential recorded reading meets the same trigger limit.
        /// </summary>
        TwoPoint
    }
}
