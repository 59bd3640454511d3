
/*
 * Supplies one shared Millimeters length unit, created lazily the first time Instance is read.
 */
namespace VelleNix.Units
{
    /// <summary>
    /// Length measured as millimeters.
    /// </summary>
    public class Millimeters : Length
    {
        #region Fields (1)

        /// <summary>
        /// Volatile, so a thread that reads the reference outside the lock sees the object only
        /// after its construction is complete.
        /// </summary>
        private static volatile Millimeters p_instance = null;
        private static object lockObject = new object();

        #endregion Fields

        #region Constructors (1)

        private Millimeters() { }

        #endregion Constructors

        #region Properties (1)

        /// <summary>
        /// Gets the unit instance.
        /// </summary>
        public static Millimeters Instance
        {
            get
            {
                if (p_instance == null)
                {
                    lock (lockObject)
                    {
                        // Rechecked under the lock because another thread may have created the
                        // instance after this one passed the outer check.
                        if (p_instance == null)
                            p_instance = new Millimeters();
                    }
                }

                return p_instance;
            }
        }

        #endregion Properties
    }
}
