using System;
using System.ComponentModel;
using VelleNix.Properties;
using MTCommon;

namespace VelleNix.Communications.OctPro
{
    /// <summary>
    /// Input mode of one channel. No item has an explicit value past Disabled, so each number is
    /// its position in this list: Current20mA is 1, TCTypeJ is 9, Frequency is 17, NTC4 is 19 and
    /// TCTypeC is 20. Later modes follow from 21 on. Inserting, removing or reordering an item
    /// shifts every number after it. Add new modes only at the end. Some items use a fixed
    /// Description string and others a LocalizableDescription key, so only the localised ones
    /// follow the resource language.
    /// </summary>
    public enum ChannelMode
    {
        /// <summary>
        /// channel disabled
        /// </summary>
        [LocalizableDescription("Disabled", typeof(ChannelRes))]
        Disabled = 0,

        /// <summary>
        /// Current mode 20 mA scaling
        /// </summary>
        [Description("24 mA")]
        Current20mA,

        /// <summary>
        /// Voltage input mode 100 mV scaling
        /// </summary>
        [Description("100 mV")]
        Voltage100mV,

        /// <summary>
        /// Voltage input mode 10 V scaling
        /// </summary>
        [Description("10 V")]
        Voltage10V,

        /// <summary>
        /// NTC mode sensor type is 2252
        /// </summary>
        [Description("NTC-1 (2252)")]
        NTC12252,

        /// <summary>
        /// NTC mode sensor type is 10K
        /// </summary>
        [Description("NTC-2 (10K)")]
        NTC210K,

        /// <summary>
        /// RTD Mode 100 ohms
        /// </summary>
        [LocalizableDescription("PT1002", typeof(Resources))]
        PT1002,

        /// <summary>
        /// RTD Mode 1,000 ohms
        /// </summary>
        [LocalizableDescription("PT1003", typeof(Resources))]
        PT1003,

        /// <summary>
        /// RTD Mode 10,000 ohms
        /// </summary>
        [LocalizableDescription("PT1004", typeof(Resources))]
        PT1004,

        /// <summary>
        /// Thermocouple mode J type
        /// </summary>
        [LocalizableDescription("ThermocoupleTypeJ", typeof(Resources))]
        TCTypeJ,

        /// <summary>
        /// Thermocouple mode K type
        /// </summary>
        [LocalizableDescription("ThermocoupleTypeK", typeof(Resources))]
        TCTypeK,

        /// <summary>
        /// Thermocouple mode T Type
        /// </summary>
        [LocalizableDescription("ThermocoupleTypeT", typeof(Resources))]
        TCTypeT,

        /// <summary>
        /// Thermocouple Mode E type
        /// </summary>
        [LocalizableDescription("ThermocoupleTypeE", typeof(Resources))]
        TCTypeE,

        /// <summary>
        /// Thermocouple Mode R Type
        /// </summary>
        [LocalizableDescription("ThermocoupleTypeR", typeof(Resources))]
        TCTypeR,

        /// <summary>
        /// Thermocouple Mode S Type
        /// </summary>
        [LocalizableDescription("ThermocoupleTypeS", typeof(Resources))]
        TCTypeS,

        /// <summary>
        /// Thermocouple Mode N Type
        /// </summary>
        [LocalizableDescription("ThermocoupleTypeN", typeof(Resources))]
        TCTypeN,

        /// <summary>
        /// Thermocouple Mode B Type
        /// </summary>
        [LocalizableDescription("ThermocoupleTypeB", typeof(Resources))]
        TCTypeB,

        /// <summary>
        /// Frequency input
        /// </summary>
        [LocalizableDescription("Frequency", typeof(ChannelRes))]
        Frequency,

        /// <summary>
        /// Pulse count input
        /// </summary>
        [LocalizableDescription("Pulses", typeof(ChannelRes))]
        Pulse,

        /// <summary>
        /// NTC 4-wire
        /// </summary>
        [Description("NTC 4-wire (cal)")]
        NTC4,

        /// <summary>
        /// Thermocouple Mode C type
        /// </summary>
        [LocalizableDescription("ThermocoupleTypeC", typeof(Resources))]
        TCTypeC,

        /// <summary>
        /// Voltage input mode 50 mV scaling
        /// </summary>
        [Description("50 mV")]
        Voltage50mV,

        /// <summary>
        /// Voltage input mode 1 V scaling
        /// </summary>
        [Description("1 V")]
        Voltage1V,

        /// <summary>
        /// Voltage input mode 5 V scaling
        /// </summary>
        [Description("5 V")]
        Voltage5V,

        /// <summary>
        /// Voltage input mode 20 V scaling
        /// </summary>
        [Description("20 V")]
        Voltage20V,

        /// <summary>
        /// Voltage input mode 35 V scaling
        /// </summary>
        [Description("35 V")]
        Voltage35V,

        /// <summary>
        /// RTD Mode 100 ohms 4-wire
        /// </summary>
        [LocalizableDescription("PT5002", typeof(Resources))]
        PT5002,

        /// <summary>
        /// RTD Mode 1000 ohms 4-wire
        /// </summary>
        [LocalizableDescription("PT5003", typeof(Resources))]
        PT5003,

        /// <summary>
        /// RTD Mode 10 kilohms 4-wire
        /// </summary>
        [LocalizableDescription("PT5004", typeof(Resources))]
        PT5004,

        /// <summary>
        /// RTD Mode 100 ohms 2-wire
        /// </summary>
        [LocalizableDescription("PT10002", typeof(Resources))]
        PT10002,

        /// <summary>
        /// RTD Mode 1000 ohms 2-wire
        /// </summary>
        [LocalizableDescription("PT10003", typeof(Resources))]
        PT10003,

        /// <summary>
        /// RTD Mode 10 kilohms 2-wire
        /// </summary>
        [LocalizableDescription("PT10004", typeof(Resources))]
        PT10004,

        /// <summary>
        /// Strain mode 120 ohms 3.6V
        /// </summary>
        [LocalizableDescription("Strain120Ohm3V6", typeof(Resources))]
        Strain120Ohm3V6,

        /// <summary>
        /// Strain mode 120 ohms 5V
        /// </summary>
        [LocalizableDescription("Strain120Ohm5V", typeof(Resources))]
        Strain120Ohm5V,

        /// <summary>
        /// Strain mode 350 ohms 2.5V
        /// </summary>
        [LocalizableDescription("Strain350Ohm2V5", typeof(Resources))]
        Strain350Ohm2V5,

        /// <summary>
        /// Strain mode 350 ohms 3.6V
        /// </summary>
        [LocalizableDescription("Strain350Ohm3V6", typeof(Resources))]
        Strain350Ohm3V6,

        /// <summary>
        /// Strain mode 350 ohms 5V
        /// </summary>
        [LocalizableDescription("Strain350Ohm5V", typeof(Resources))]
        Strain350Ohm5V,

        /// <summary>
        /// Strain mode 350 ohms 10V
        /// </summary>
        [LocalizableDescription("Strain350Ohm10V", typeof(Resources))]
        Strain350Ohm10V,

        /// <summary>
        /// Strain mode 1000 ohms 2.5V
        /// </summary>
        [LocalizableDescription("Strain1000Ohm2V5", typeof(Resources))]
        Strain1000Ohm2V5,

        /// <summary>
        /// Strain mode 1000 ohms 3.6V
        /// </summary>
        [LocalizableDescription("Strain1000Ohm3V6", typeof(Resources))]
        Strain1000Ohm3V6,

        /// <summary>
        /// Strain mode 1000 ohms 5V
        /// </summary>
        [LocalizableDescription("Strain1000Ohm5V", typeof(Resources))]
        Strain1000Ohm5V,

        /// <summary>
        /// Strain mode 1000 ohms 10V
        /// </summary>
        [LocalizableDescription("Strain1000Ohm10V", typeof(Resources))]
        Strain1000Ohm10V,
    }
}
