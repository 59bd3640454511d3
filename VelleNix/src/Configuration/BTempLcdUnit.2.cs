using VelleNix.Properties;
using MTCommon;

namespace VelleNix.Configuration
{
    /// <summary>
    /// BTemp LCD Temperature Unit
    /// </summary>
    public enum BTempLcdUnit
    {
        /// <summary>
        /// Fahrenheit Temperature Unit
        /// </summary>
        [LocalizableDescription("DegreesFLabel", typeof(UnitsRes))]
        Fahrenheit = 0x1,

        /// <summary>
        /// Celsius Temperature Unit
        /// </summary>
        [LocalizableDescription("DegreesCLabel", typeof(UnitsRes))]
        Celsius = 0x0,
    }
}
