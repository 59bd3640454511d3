namespace VelleNix.Units
{
    /// <summary>
    /// Represents the Foot Pounds Force <see cref="Unit"/>.
    /// </summary>
    public sealed class FootPoundsForceE : Energy
    {
        private FootPoundsForceE() : base(UnitBase.FootPoundsEnergyForce, "Foot-pounds force", "ft lbf", 0.7375621492772654) { }

        #region Singleton Implementation
        /// <summary>
        /// Volatile so that the unlocked null check sees the instance only once its construction
        /// under the lock has completed. Every caller then shares this one object.
        /// </summary>
        private static volatile FootPoundsForceE instance;
        private static object syncObject = new object();

        /// <summary>
        /// Gets a static instance of the <see cref="Unit"/>.
        /// </summary>
        public static FootPoundsForceE Instance
        {
            get
            {
                // synchronize creation of the uninitialized instance across any and all threads
                if (instance == null)
                {
                    lock (syncObject)
                    {
                        // ensure that instance is still null, so multiple 
                        // threads that waited on the lock don't keep creating new objects
                        if (instance == null)
                        {
                            instance = new FootPoundsForceE();
                        }
                    }
                }

                return instance;
            }
        }
        #endregion
    }
}
