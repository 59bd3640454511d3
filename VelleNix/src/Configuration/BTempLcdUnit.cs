namespace VelleNix.Configuration
{
    using MTCommon;

    /// <summary>
    /// Determines if Blue Temp will display in degrees Celsius or Fahrenheit.
    /// </summary>
    public enum BTempLcdUnit
    {
        /// <summary>
        /// Display degrees Celsius.
        /// </summary>
        [LocalizableDescription("DegreesCLabel", typeof(Properties.UnitsRes))]
        Celsius,
        /// <summary>
        /// Display degrees Fahrenheit.
        /// </summary>
        [LocalizableDescription("DegreesFLabel", typeof(Properties.UnitsRes))]
        Fahrenheit
    }
}
