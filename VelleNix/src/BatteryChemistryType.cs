namespace VelleNix
{
    /// <summary>
    /// Battery chemistry designation.
    /// </summary>
    public enum BatteryChemistryType
    {
        /// <summary>
        /// Lithium is 0, so a zero-initialized value means lithium.
        /// </summary>
        Lithium = 0,
        Alkaline
    }
}
