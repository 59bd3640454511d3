
/*
 * Supplies one shared Percent unit of the CO2 kind, created lazily on the first Instance read with
 * double-checked locking.
 */
namespace VelleNix.Units
{
    /// <summary>
    /// Expression of a number in terms of 100 parts per unit.
    /// </summary>
    public sealed class Percent : CO2
    {
        #region Fields (1)

        private static volatile Percent p_instance = null;
        private static object lockObject = new object();

        #endregion Fields

        #region Constructors (1)

        /// <summary>
        /// Hands the CO2 base constructor the Percent unit base, description, "%" label and a gain
        /// of 0.0001; how the gain is applied is decided in the base class.
        /// </summary>
        private Percent() : base(UnitBase.Percent, "Percent", "%", 0.0001) { }

        #endregion Constructors

        #region Properties (1)

        /// <summary>
        /// The unit instance.
        /// </summary>
        public static Percent Instance
        {
            get
            {
                if (p_instance == null)
                {
                    lock (lockObject)
                    {
                        if (p_instance == null)
                            p_instance = new Percent();
                    }
                }

                return p_instance;
            }
        }

        #endregion Properties
    }
}
