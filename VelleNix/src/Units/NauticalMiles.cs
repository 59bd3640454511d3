
/*
 * Supplies one shared NauticalMiles length unit; Instance creates it on first read and returns the
 * same object afterwards.
 */
namespace VelleNix.Units
{
    /// <summary>
    /// Length measured as nautical miles.
    /// </summary>
    public sealed class NauticalMiles : Length
    {
        #region Fields (1)

        private static volatile NauticalMiles p_instance = null;
        private static object lockObject = new object();

        #endregion Fields

        #region Constructors (1)

        /// <summary>
        /// Private, so no code outside this class can make a second instance.
        /// </summary>
        private NauticalMiles() { }

        #endregion Constructors

        #region Properties (1)

        /// <summary>
        /// Gets the unit instance.
        /// </summary>
        public static NauticalMiles Instance
        {
            get
            {
                // Fast path: once the instance exists, reads return it without taking the lock.
                if (p_instance == null)
                {
                    lock (lockObject)
                    {
                        if (p_instance == null)
                            p_instance = new NauticalMiles();
                    }
                }

                return p_instance;
            }
        }

        #endregion Properties
    }
}
