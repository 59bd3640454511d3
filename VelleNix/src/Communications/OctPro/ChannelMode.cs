namespace VelleNix.Communications.OctPro
{
    using MTCommon;
    using System.ComponentModel;

    /// <summary>
    /// Indicates the supported channel modes for this device
    /// </summary>
    public enum ChannelMode
    {
        /// <summary>
        /// Disabled
        /// </summary>
        [LocalizableDescription("Disabled", typeof(Properties.ChannelRes))]
        Disabled = 0,
        /// <summary>
        /// Current 20 mA
        /// </summary>
        [Description("24 mA")]
        Current20mA = 1,
        /// <summary>
        /// Voltage 100 mV
        /// </summary>
        [Description("100 mV")]
        Voltage100mV = 2,
        /// <summary>
        /// Voltage 10 V
        /// </summary>
        [Description("10 V")]
        Voltage10V = 3,
        /// <summary>
        /// Temperature NTC 1
        /// </summary>
        [Description("NTC-1 (2252)")]
        NTC12252 = 4,
        /// <summary>
        /// Temperature NTC 2
        /// </summary>
        [Description("NTC-2 (10K)")]
        NTC210K = 5,
        /// <summary>
        /// Temperature PT 1000 Ohm 2-wire
        /// </summary>
        [LocalizableDescription("PT1002", typeof(Properties.Resources))]
        PT1002 = 6,
        /// <summary>
        /// Temperature PT 1000 Ohm 3-wire
        /// </summary>
        [LocalizableDescription("PT1003", typeof(Properties.Resources))]
        PT1003 = 7,
        /// <summary>
        /// Temperature PT 1000 Ohm 4-wire
        /// </summary>
        [LocalizableDescription("PT1004", typeof(Properties.Resources))]
        PT1004 = 8,
        /// <summary>
        /// Temperature Thermocouple Type J
        /// </summary>
        [LocalizableDescription("ThermocoupleTypeJ", typeof(Properties.Resources))]
        TCTypeJ = 9,
        /// <summary>
        /// Temperature Thermocouple Type K
        /// </summary>
        [LocalizableDescription("ThermocoupleTypeK", typeof(Properties.Resources))]
        TCTypeK = 10,
        /// <summary>
        /// Temperature Thermocouple Type T
        /// </summary>
        [LocalizableDescription("ThermocoupleTypeT", typeof(Properties.Resources))]
        TCTypeT = 11,
        /// <summary>
        /// Temperature Thermocouple Type E
        /// </summary>
        [LocalizableDescription("ThermocoupleTypeE", typeof(Properties.Resources))]
        TCTypeE = 12,
        /// <summary>
        /// Temperature Thermocouple Type R
        /// </summary>
        [LocalizableDescription("ThermocoupleTypeR", typeof(Properties.Resources))]
        TCTypeR = 13,
        /// <summary>
        /// Temperature Thermocouple Type S
        /// </summary>
        [LocalizableDescription("ThermocoupleTypeS", typeof(Properties.Resources))]
        TCTypeS = 14,
        /// <summary>
        /// Temperature Thermocouple Type N
        /// </summary>
        [LocalizableDescription("ThermocoupleTypeN", typeof(Properties.Resources))]
        TCTypeN = 15,
        /// <summary>
        /// Temperature Thermocouple Type B
        /// </summary>
        [LocalizableDescription("ThermocoupleTypeB", typeof(Properties.Resources))]
        TCTypeB = 16,
        /// <summary>
        /// Frequency mode
        /// </summary>
        [LocalizableDescription("Frequency", typeof(Properties.ChannelRes))]
        Frequency = 17,
        /// <summary>
        /// Pulses mode
        /// </summary>
        [LocalizableDescription("Pulses", typeof(Properties.ChannelRes))]
        Pulse = 18,
        /// <summary>
        /// Temperature NTC 4-wire (calc)
        /// </summary>
        [Description("NTC 4-wire (cal)")]
        NTC4 = 19,
        /// <summary>
        /// Temperature Thermocouple Type C
        /// </summary>
        [LocalizableDescription("ThermocoupleTypeC", typeof(Properties.Resources))]
        TCTypeC = 20,
        /// <summary>
        /// Each number from 21 on is set explicitly, so a ChannelMode stored or exchanged as an
        /// integer keeps its meaning only while existing values stay unchanged. New modes take the
        /// next free number after 41.
        /// </summary>
        [Description("50 mV")]
        Voltage50mV = 21,
        /// <summary>
        /// Description gives a fixed label that is not localized, unlike the LocalizableDescription
        /// members.
        /// </summary>
        [Description("1 V")]
        Voltage1V = 22,
        [Description("5 V")]
        Voltage5V = 23,
        [Description("20 V")]
        Voltage20V = 24,
        [Description("35 V")]
        Voltage35V = 25,
        /// <summary>
        /// LocalizableDescription takes a resource key and the resource class that holds it. The
        /// key, not the member name, decides the label, so renaming a member leaves its text
        /// unchanged.
        /// </summary>
        [LocalizableDescription("PT5002", typeof(Properties.Resources))]
        PT5002 = 26,
        [LocalizableDescription("PT5003", typeof(Properties.Resources))]
        PT5003 = 27,
        [LocalizableDescription("PT5004", typeof(Properties.Resources))]
        PT5004 = 28,
        /// <summary>
        /// Sensor families are not contiguous by value: the 2-, 3- and 4-wire PT1002 to PT1004 are
        /// 6 to 8, while these sit at 26 to 31. Code that groups modes by range must list each
        /// span.
        /// </summary>
        [LocalizableDescription("PT10002", typeof(Properties.Resources))]
        PT10002 = 29,
        [LocalizableDescription("PT10003", typeof(Properties.Resources))]
        PT10003 = 30,
        [LocalizableDescription("PT10004", typeof(Properties.Resources))]
        PT10004 = 31,
        /// <summary>
        /// Strain modes fill 32 to 41 in one block, and each member shares its name with its
        /// resource key.
        /// </summary>
        [LocalizableDescription("Strain120Ohm3V6", typeof(Properties.Resources))]
        Strain120Ohm3V6 = 32,
        [LocalizableDescription("Strain120Ohm5V", typeof(Properties.Resources))]
        Strain120Ohm5V = 33,
        [LocalizableDescription("Strain350Ohm2V5", typeof(Properties.Resources))]
        Strain350Ohm2V5 = 34,
        [LocalizableDescription("Strain350Ohm3V6", typeof(Properties.Resources))]
        Strain350Ohm3V6 = 35,
        [LocalizableDescription("Strain350Ohm5V", typeof(Properties.Resources))]
        Strain350Ohm5V = 36,
        [LocalizableDescription("Strain350Ohm10V", typeof(Properties.Resources))]
        Strain350Ohm10V = 37,
        [LocalizableDescription("Strain1000Ohm2V5", typeof(Properties.Resources))]
        Strain1000Ohm2V5 = 38,
        [LocalizableDescription("Strain1000Ohm3V6", typeof(Properties.Resources))]
        Strain1000Ohm3V6 = 39,
        [LocalizableDescription("Strain1000Ohm5V", typeof(Properties.Resources))]
        Strain1000Ohm5V = 40,
        /// <summary>
        /// Values now run from 0 to 41 with no gaps and no duplicates.
        /// </summary>
        [LocalizableDescription("Strain1000Ohm10V", typeof(Properties.Resources))]
        Strain1000Ohm10V = 41
    }
}
