using System;

namespace VelleNix.Units
{
    /// <summary>
    /// Singleton implementation of the <see cref="VelleNix.Units.Rainfall" /> class, using millimeters as the
    /// unit of measure.
    /// </summary>
    public sealed partial class RainfallMillimeters : Rainfall
    {
        #region Singleton Instance
        private static volatile RainfallMillimeters instance;
        private static object syncRoot = new Object();

        /// <summary>Gets the singleton instance.</summary>
        /// <value>The singleton instance.</value>
        public static RainfallMillimeters Instance
        {
            get
            {
                if (instance == null)
                {
                    lock(syncRoot)
                    {
                        // A thread that waited on the lock may find the instance already built, so
                        // it is checked again here. Volatile makes the stored reference visible to
                        // later unlocked reads.
                        if (instance == null)
                            instance = new RainfallMillimeters();
                    }
                }
                return instance;
            }
        }
        #endregion
    }
}
