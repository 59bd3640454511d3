using System;

namespace VelleNix.Units
{
    /// <summary>
    /// Singleton implementation of the <see cref="VelleNix.Units.Rainfall" /> class, using mils as the
    /// unit of measure.
    /// </summary>
    public sealed partial class RainfallMils : Rainfall
    {
        private RainfallMils()
            : base(UnitBase.RainMils, "Mils of rain", "milH2O", 39370.07874015748)
        {
        }

        #region Singleton Instance
        private static volatile RainfallMils instance;
        private static object syncRoot = new Object();

        /// <summary>Gets the singleton instance.</summary>
        /// <value>The singleton instance.</value>
        public static RainfallMils Instance
        {
            get
            {
                if (instance == null)
                {
                    lock(syncRoot)
                    {
                        // The repeated check keeps a thread that waited on the lock from replacing
                        // an instance already built. Volatile lets the unlocked read see that
                        // instance.
                        if (instance == null)
                            instance = new RainfallMils();
                    }
                }
                return instance;
            }
        }
        #endregion
    }
}
