namespace VelleNix.Configuration
{
    /// <summary>
    /// Trigger Mode
    /// </summary>
    public enum TriggerMode
    {
        /// <summary>
        /// None selected
        /// </summary>
        None = 0x00,

        /// <summary>
        /// Simple mode
        /// </summary>
        Simple = 0x01,

        /// <summary>
        /// Window mode
        /// </summary>
        Window = 0x02,

        /// <summary>
        /// Two Point mode
        /// </summary>
        TwoPoint = 0x03
    }
}
