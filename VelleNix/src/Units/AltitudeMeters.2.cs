/*
 * Keeps one shared AltitudeMeters object, created the first time Instance is read and reused after
 * that.
 */
using VelleNix.Properties;

namespace VelleNix.Units
{
    /// <summary>
    /// Represents the altitude in meters unit.
    /// </summary>
    public sealed class AltitudeMeters : Altitude
    {
        #region Fields (1) 

        /// <summary>
        /// Volatile so a thread passing the unlocked null check sees the stored instance, not a
        /// stale null; the lock serializes creation.
        /// </summary>
        private static volatile AltitudeMeters instance;
        private static object syncRoot = new object();

        #endregion Fields 

        #region Properties (1) 

        public static AltitudeMeters Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new AltitudeMeters();
                    }
                }

                return instance;
            }
        }

        #endregion Properties 
    }
}
