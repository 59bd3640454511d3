namespace VelleNix.Configuration
{
    /// <summary>
    /// Chemistry Types for battery.
    /// </summary>
    public enum BatteryChemistryType
    {
        /// <summary>
        /// Lithium
        /// </summary>
        Lithium,
        /// <summary>
        /// Alkaline
        /// </summary>
        Alkaline,
        /// <summary>
        /// Lithium-ion (3.7 V)
        /// </summary>
        LithiumIon
    }
}
