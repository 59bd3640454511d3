namespace VelleNix.Units
{
    /// <summary>
    /// Interface for multiple temperature devices.
    /// </summary>
    internal interface ITemp
    {
        /// <summary>
        /// Gets or sets the temperature.
        /// </summary>
        /// <value>The temperature.</value>
        double Temperature { get; set; }

        /// <summary>
        /// Gets or sets the temperature unit.
        /// </summary>
        /// <value>The temperature unit.</value>
        Units.Temperature TemperatureUnit { get; set; }
    }

    /// <summary>
    /// Chooses whether a resistance is converted with RTD or thermistor rules.
    /// </summary>
    internal enum ResistanceConversionMethod
    {
        None,
        Rtd,
        Thermistor,
    }

    /// <summary>
    /// Names the input quantity and sensor used to derive a temperature: resistance from an RTD or
    /// thermistor, or voltage from a thermocouple.
    /// </summary>
    internal enum TemperatureConversionMethod
    {
        None,
        RtdResistance,
        ThermistorResistance,
        ThermocoupleVoltage,
    }
}
