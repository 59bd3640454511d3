namespace VelleNix.Configuration
{
    using MTCommon;

    /// <summary>
    /// Types for Thermocouple types.
    /// </summary>
    public enum ThermocoupleTypes
    {
        /// <summary>
        /// INVALID THERMOCOUPLE
        /// </summary>
        None = -1,
        /// <summary>
        /// Temperature range of -210° C to 1200° C.
        /// </summary>
        [LocalizableDescription("TCTypeJ", typeof(Properties.Resources))]
        J = 0x00,
        /// <summary>
        /// Temperature range of -270° C to 1370° C.
        /// </summary>
        [LocalizableDescription("TCTypeK", typeof(Properties.Resources))]
        K = 0x01,
        /// <summary>
        /// Temperature range of -270° C to 400° C.
        /// </summary>
        [LocalizableDescription("TCTypeT", typeof(Properties.Resources))]
        T = 0x02,
        /// <summary>
        /// Temperature range of -200° C to 900° C.
        /// </summary>
        [LocalizableDescription("TCTypeE", typeof(Properties.Resources))]
        E = 0x03,
        /// <summary>
        /// Temperature range of -50° C to 1800° C.
        /// </summary>
        [LocalizableDescription("TCTypeR", typeof(Properties.Resources))]
        R = 0x04,
        /// <summary>
        /// Temperature range of -50° C to 1800° C.
        /// </summary>
        [LocalizableDescription("TCTypeS", typeof(Properties.Resources))]
        S = 0x05,
        /// <summary>
        /// Temperature range of 60° C to 2040° C.
        /// </summary>
        [LocalizableDescription("TCTypeB", typeof(Properties.Resources))]
        B = 0x06,
        /// <summary>
        /// Temperature range of -270° C to 1300° C.
        /// </summary>
        [LocalizableDescription("TCTypeN", typeof(Properties.Resources))]
        N = 0x07,
        /// <summary>
        /// Milli-Volts.
        /// </summary>
        [LocalizableDescription("TCTypeMillivolts", typeof(Properties.Resources))]
        Millivolts = 0x08,
        /// <summary>
        /// Milli-Volts on the 1 mV (low millivolt) range.
        /// </summary>
        OneMV = 0x09,
        /// <summary>
        /// Temperature range of 0° C to 2310° C.
        /// </summary>
        [LocalizableDescription("TCTypeC", typeof(Properties.Resources))]
        C = 0x0A
    }
}
