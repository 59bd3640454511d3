/*
 * Keeps a single BTUPerHour object, built lazily on the first read of Instance with double-checked
 * locking.
 */
using VelleNix.Properties;

namespace VelleNix.Units
{
    /// <summary>
    /// Represents the BTU per hour unit.
    /// </summary>
    public sealed class BTUPerHour : Power
    {
        #region Fields (1) 

        private static volatile BTUPerHour instance;
        private static object syncRoot = new object();

        #endregion Fields 

        #region Properties (1) 

        public static BTUPerHour Instance
        {
            get
            {
                // Fast path without locking once the instance exists; only reads that see null go
                // on to take the syncRoot lock.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new BTUPerHour();
                    }
                }

                return instance;
            }
        }

        #endregion Properties 
    }
}
