
/*
 * Supplies one shared Radians angle unit, created on the first read of Instance and reused for
 * every later read.
 */
namespace VelleNix.Units
{
    /// <summary>
    /// Angle measured as radians.
    /// </summary>
    public sealed class Radians : Angle
    {
        #region Fields (1)

        private static volatile Radians p_instance = null;
        /// <summary>
        /// Guards only creation; later reads skip it once p_instance is set.
        /// </summary>
        private static object lockObject = new object();

        #endregion Fields

        #region Constructors (1)

        private Radians() { }

        #endregion Constructors

        #region Properties (1)

        /// <summary>
        /// Gets the unit instance.
        /// </summary>
        public static Radians Instance
        {
            get
            {
                if (p_instance == null)
                {
                    lock (lockObject)
                    {
                        // Second check stops two threads that both saw null from each creating a
                        // Radians object.
                        if (p_instance == null)
                            p_instance = new Radians();
                    }
                }

                return p_instance;
            }
        }

        #endregion Properties
    }
}
