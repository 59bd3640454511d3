
/*
 * Supplies one shared Miles length unit, built on the first read of Instance and returned by every
 * later read; double-checked locking on a private lock object keeps concurrent first reads from
 * creating more than one.
 */
namespace VelleNix.Units
{
    /// <summary>
    /// Length measured as miles.
    /// </summary>
    public sealed class Miles : Length
    {
        #region Fields (1)

        private static volatile Miles p_instance = null;
        private static object lockObject = new object();

        #endregion Fields

        #region Constructors (1)

        /// <summary>
        /// Private, so Instance is the only source of Miles objects.
        /// </summary>
        private Miles() { }

        #endregion Constructors

        #region Properties (1)

        /// <summary>
        /// Gets the unit instance.
        /// </summary>
        public static Miles Instance
        {
            get
            {
                if (p_instance == null)
                {
                    lock (lockObject)
                    {
                        if (p_instance == null)
                            p_instance = new Miles();
                    }
                }

                return p_instance;
            }
        }

        #endregion Properties
    }
}
