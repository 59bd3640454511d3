/*
 * Supplies one shared CubicMetersPerSecond object, constructed on the first read of Instance and
 * reused for every later read.
 */
using VelleNix.Properties;

namespace VelleNix.Units
{
    /// <summary>
    /// Represents the cubic meter per second unit.
    /// </summary>
    public sealed class CubicMetersPerSecond : Flow
    {
        #region Fields (1) 

        /// <summary>
        /// Volatile so a thread testing for null outside the lock sees the instance stored by
        /// whichever thread created it.
        /// </summary>
        private static volatile CubicMetersPerSecond instance;
        private static object syncRoot = new object();

        #endregion Fields 

        #region Properties (1) 

        public static CubicMetersPerSecond Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new CubicMetersPerSecond();
                    }
                }

                return instance;
            }
        }

        #endregion Properties 
    }
}
