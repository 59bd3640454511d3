using System;

namespace VelleNix.Units
{
    /// <summary>
    /// Singleton implementation of the <see cref="VelleNix.Units.Unit" /> class, using strain [micro m/m] as the
    /// unit of measure.
    /// </summary>
    public sealed partial class Strain : Unit
    {
        private Strain()
            : base(UnitType.Strain, UnitBase.Strain, "Strain", "strain")
        {
        }

        #region Singleton Instance
        private static volatile Strain instance;
        private static object syncRoot = new Object();

        /// <summary>Gets the singleton instance.</summary>
        /// <value>The singleton instance.</value>
        public static Strain Instance
        {
            get
            {
                if (instance == null)
                {
                    lock(syncRoot)
                    {
                        // The repeated check keeps a thread that waited on the lock from replacing
                        // an instance already built. Volatile lets the unlocked read see it.
                        if (instance == null)
                            instance = new Strain();
                    }
                }
                return instance;
            }
        }
        #endregion
    }
}
