using System.ComponentModel;

namespace VelleNix
{
    /// <summary>
    /// Thermocouple Types.
    /// </summary>
    public enum ThermocoupleTypes
    {
        /// <summary>
        /// Because None is -1, the implicit numbering starts at J = 0 and runs through OneMV = 9.
        /// Inserting a member shifts every later value.
        /// </summary>
        None = -1,

        /// <summary>
        /// Thermocouple Type J.
        /// </summary>
        J,

        /// <summary>
        /// Thermocouple Type K.
        /// </summary>
        K,

        /// <summary>
        /// Thermocouple Type T.
        /// </summary>
        T,

        /// <summary>
        /// Thermocouple Type E.
        /// </summary>
        E,

        /// <summary>
        /// Thermocouple Type R.
        /// </summary>
        R,

        /// <summary>
        /// Thermocouple Type S.
        /// </summary>
        S,

        /// <summary>
        /// Thermocouple Type B.
        /// </summary>
        B,

        /// <summary>
        /// Thermocouple Type N.
        /// </summary>
        N,

        /// <summary>
        /// Used if the input measures only millivolts.
        /// </summary>
        Millivolts,

        /// <summary>
        /// The input measures 1 millivolt per degree.
        /// </summary>
        [Description("One mV")]
        OneMV
    }
}
