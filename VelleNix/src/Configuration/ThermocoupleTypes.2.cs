using System;
using VelleNix.Units;
using VelleNix.Properties;
using MTCommon;


namespace VelleNix.Configuration
{
    /// <summary>
    /// Represents the thermocouple (TC) type
    /// </summary>
    /// <remarks>
    /// These enumerations will be marshalled up into the corresponding values required by DevLink.
    /// Do not change the numbers unless DevLink specifically call for it.
    /// </remarks>
    public enum ThermocoupleTypes
    {
        /// <summary>
        /// Not set type
        /// </summary>
        None = -1,

        /// <summary>
        /// J Type TC
        /// </summary>
        [LocalizableDescription("TCTypeJ", typeof(Resources))]
        J = 0,

        /// <summary>
        /// K Type TC
        /// </summary>
        [LocalizableDescription("TCTypeK", typeof(Resources))]
        K = 1,

        /// <summary>
        /// T Type TC
        /// </summary>
        [LocalizableDescription("TCTypeT", typeof(Resources))]
        T = 2,

        /// <summary>
        /// E type TC
        /// </summary>
        [LocalizableDescription("TCTypeE", typeof(Resources))]
        E = 3,

        /// <summary>
        /// R Type TC
        /// </summary>
        [LocalizableDescription("TCTypeR", typeof(Resources))]
        R = 4,

        /// <summary>
        /// S type TC
        /// </summary>
        [LocalizableDescription("TCTypeS", typeof(Resources))]
        S = 5,

        /// <summary>
        /// B Type TC
        /// </summary>
        [LocalizableDescription("TCTypeB", typeof(Resources))]
        B = 6,

        /// <summary>
        /// N Type TC
        /// </summary>
        [LocalizableDescription("TCTypeN", typeof(Resources))]
        N = 7,

        /// <summary>
        /// Display Millivolted
        /// </summary>
        [LocalizableDescription("TCTypeMillivolts", typeof(Resources))]
        Millivolts = 8,

        /// <summary>
        /// C type TC
        /// </summary>
        [LocalizableDescription("TCTypeC", typeof(Resources))]
        C = 10,
    }
}
