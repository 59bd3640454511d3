/*
 * Holds one shared BTUPerSecond object, created on the first Instance read under a lock with a
 * double null check.
 */
using VelleNix.Properties;

namespace VelleNix.Units
{
    /// <summary>
    /// Represents the BTU per seconds unit.
    /// </summary>
    public sealed class BTUPerSecond : Power
    {
        #region Fields (1) 

        private static volatile BTUPerSecond instance;
        private static object syncRoot = new object();

        #endregion Fields 

        #region Properties (1) 

        public static BTUPerSecond Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        // The inner check lets only one of several concurrent first readers
                        // construct the object; the rest reuse it.
                        if (instance == null)
                            instance = new BTUPerSecond();
                    }
                }

                return instance;
            }
        }

        #endregion Properties 
    }
}
