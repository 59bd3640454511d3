using System;

namespace VelleNix.Units
{
    /// <summary>
    /// Singleton implementation of the <see cref="VelleNix.Units.Rainfall" /> class, using meters as the
    /// unit of measure.
    /// </summary>
    public sealed partial class RainfallMeters : Rainfall
    {
        #region Singleton Instance
        private static volatile RainfallMeters instance;
        private static object syncRoot = new Object();

        /// <summary>Gets the singleton instance.</summary>
        /// <value>The singleton instance.</value>
        public static RainfallMeters Instance
        {
            get
            {
                if (instance == null)
                {
                    lock(syncRoot)
                    {
                        // The second check under the lock stops a thread that waited on the lock
                        // from creating a second instance. Volatile lets callers outside the lock
                        // see the stored instance.
                        if (instance == null)
                            instance = new RainfallMeters();
                    }
                }
                return instance;
            }
        }
        #endregion
    }
}
