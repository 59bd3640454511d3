using System;

namespace VelleNix.Units
{
    /// <summary>
    /// Singleton implementation of the <see cref="VelleNix.Units.RainfallRate" /> class, using millimeters per hour as the
    /// unit of measure.
    /// </summary>
    public sealed partial class RainfallMillimetersPerHour : RainfallRate
    {
        #region Singleton Instance
        private static volatile RainfallMillimetersPerHour instance;
        private static object syncRoot = new Object();

        /// <summary>Gets the singleton instance.</summary>
        /// <value>The singleton instance.</value>
        public static RainfallMillimetersPerHour Instance
        {
            get
            {
                if (instance == null)
                {
                    lock(syncRoot)
                    {
                        // Checked a second time inside the lock, since a thread blocked on the
                        // lock may arrive after another has assigned it. Volatile lets the first,
                        // unlocked check see that assignment.
                        if (instance == null)
                            instance = new RainfallMillimetersPerHour();
                    }
                }
                return instance;
            }
        }
        #endregion
    }
}
