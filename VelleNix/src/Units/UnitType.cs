/*
 * Lists the categories a channel can measure. Most members carry a LocalizableDescription that
 * names a resource key and the resource class it is read from, either ChannelRes or UnitsRes. No
 * member has an explicit value except None, so each one is numbered by its position (None = 0,
 * General = 1, Temperature = 2). Inserting or reordering a member therefore renumbers every member
 * after it.
 */
using System;
using MTCommon;
using VelleNix.Properties;

namespace VelleNix.Units
{
    /// <summary>
    /// Type of Channel.
    /// </summary>
    public enum UnitType
    {
        //Base
        None = 0,
        /// <summary>
        /// General takes the value 1 and has no description attribute. DimensionLess and Moisture
        /// also have none.
        /// </summary>
        General,

        //EngChannelType
        [LocalizableDescription("Temperature", typeof(ChannelRes))]
        Temperature,

        /// <summary>
        /// TCVoltage takes the value 3. Its description comes from the UnitsRes key, not the
        /// ChannelRes one used by the neighbouring entries.
        /// </summary>
        [LocalizableDescription("ThermocoupleTemperatureLowercase", typeof(UnitsRes))]
        TCVoltage,

        [LocalizableDescription("Humidity", typeof(ChannelRes))]
        RelativeHumidity,

        [LocalizableDescription("AbsoluteHumidity", typeof(UnitsRes))]
        AbsoluteHumidity,

        [LocalizableDescription("DewPoint", typeof(UnitsRes))]
        DewPoint,

        [LocalizableDescription("Voltage", typeof(ChannelRes))]
        Voltage,

        [LocalizableDescription("Current", typeof(ChannelRes))]
        Current,

        [LocalizableDescription("AbsolutePressureParentheses", typeof(UnitsRes))]
        AbsolutePressure,

        [LocalizableDescription("Altitude", typeof(UnitsRes))]
        Altitude,                          

        [LocalizableDescription("GaugePressureParentheses", typeof(UnitsRes))]
        GagePressure,

        [LocalizableDescription("WaterLevelLowercase", typeof(UnitsRes))]
        WaterLevel,

        [LocalizableDescription("Rainfall", typeof(UnitsRes))]
        Rainfall,

        [LocalizableDescription("RainfallRate", typeof(UnitsRes))]
        RainfallRate,

        [LocalizableDescription("Shock", typeof(UnitsRes))]
        Shock,                                             

        [LocalizableDescription("Resistance", typeof(UnitsRes))]
        TemperatureResistance,

        [LocalizableDescription("pHVoltage", typeof(UnitsRes))]
        pHVoltage,

        [LocalizableDescription("pH", typeof(UnitsRes))]
        pH,

        [LocalizableDescription("Velocity", typeof(UnitsRes))]
        Velocity,

        [LocalizableDescription("Flow", typeof(UnitsRes))]
        Flow,

        [LocalizableDescription("Mass", typeof(UnitsRes))]
        Mass,
        
        [LocalizableDescription("Force", typeof(UnitsRes))]
        Force,

        [LocalizableDescription("Torque", typeof(UnitsRes))]
        Torque,

        [LocalizableDescription("Energy", typeof(UnitsRes))]
        Energy,

        [LocalizableDescription("Power", typeof(UnitsRes))]
        Power,

        [LocalizableDescription("CO2", typeof(UnitsRes))]
        CO2,

        [LocalizableDescription("Strain", typeof(UnitsRes))]
        Strain,

        [LocalizableDescription("Pasteurization", typeof(UnitsRes))]
        Pasteurization,

        /// <summary>
        /// State takes the value 29 and Pulses takes 30. These numbers are independent of UnitBase,
        /// where State is 2 and Pulses is 1, so the two enums cannot be cast into each other.
        /// </summary>
        [LocalizableDescription("State", typeof(ChannelRes))]
        State,

        [LocalizableDescription("Pulses", typeof(ChannelRes))]
        Pulses,

        /// <summary>
        /// DimensionLess takes the value 31.
        /// </summary>
        DimensionLess,

        [LocalizableDescription("Length", typeof(UnitsRes))]
        Length,

        [LocalizableDescription("Volume", typeof(UnitsRes))]
        Volume,
        
        [LocalizableDescription("Angle", typeof(UnitsRes))]
        Angle,

        /// <summary>
        /// Lethality takes the value 35. Moisture follows at 36, and adding it at the end left
        /// every earlier value unchanged.
        /// </summary>
        [LocalizableDescription("Lethality", typeof(UnitsRes))]
        Lethality,

        /// <summary>
        /// Moisture content, an engineering unit derived from dew point.
        /// </summary>
        Moisture
    }
}
