using System;

namespace VelleNix.Units
{
    /// <summary>
    /// Singleton implementation of the <see cref="VelleNix.Units.RainfallRate" /> class, using millimeters per second as the
    /// unit of measure.
    /// </summary>
    public sealed partial class RainfallMillimetersPerSecond : RainfallRate
    {
        private RainfallMillimetersPerSecond()
            : base(UnitBase.RainMillimetersPerSecond, "Millimeters of rain per second", "mmH2O/s", 1)
        {
        }

        #region Singleton Instance
        private static volatile RainfallMillimetersPerSecond instance;
        private static object syncRoot = new Object();

        /// <summary>Gets the singleton instance.</summary>
        /// <value>The singleton instance.</value>
        public static RainfallMillimetersPerSecond Instance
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
                            instance = new RainfallMillimetersPerSecond();
                    }
                }
                return instance;
            }
        }
        #endregion
    }
}
