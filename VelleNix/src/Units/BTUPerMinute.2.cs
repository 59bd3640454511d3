/*
 * Supplies one shared BTUPerMinute object, constructed the first time Instance is read and reused
 * afterwards.
 */
using VelleNix.Properties;

namespace VelleNix.Units
{
    /// <summary>
    /// Represents the BTU per minute unit.
    /// </summary>
    public sealed class BTUPerMinute : Power
    {
        #region Fields (1) 

        /// <summary>
        /// Volatile so threads checking for null outside the lock see the instance another thread
        /// stored under the lock.
        /// </summary>
        private static volatile BTUPerMinute instance;
        private static object syncRoot = new object();

        #endregion Fields 

        #region Properties (1) 

        public static BTUPerMinute Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new BTUPerMinute();
                    }
                }

                return instance;
            }
        }

        #endregion Properties 
    }
}
