/*
 * Supplies one shared AltitudeFeet object, built lazily on the first read of Instance with
 * double-checked locking.
 */
using VelleNix.Properties;

namespace VelleNix.Units
{
    /// <summary>
    /// Represents the altitude in feet unit.
    /// </summary>
    public sealed class AltitudeFeet : Altitude
    {
        #region Fields (1) 

        private static volatile AltitudeFeet instance;
        private static object syncRoot = new object();

        #endregion Fields 

        #region Properties (1) 

        public static AltitudeFeet Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        // This second check under the lock stops a thread that waited on syncRoot
                        // from replacing an instance another thread just created.
                        if (instance == null)
                            instance = new AltitudeFeet();
                    }
                }

                return instance;
            }
        }

        #endregion Properties 
    }
}
