namespace VelleNix.Configuration
{
    /// <summary>
    /// Types for RTD temperature sensors.
    /// </summary>
    internal enum RTDTypes
    {
        /// <summary>
        /// NONE
        /// </summary>
        None = 0,
        /// <summary>
        /// OHM
        /// </summary>
        TypeOhms = 1,
        /// <summary>
        /// STANDARD 385
        /// </summary>
        StandardEuropean = 2,
        /// <summary>
        /// CUSTOM
        /// </summary>
        Temp2000 = 3
    }
}
