namespace VelleNix.Units
{
    /// <summary>
    /// Represents the Foot Pounds per second <see cref="Unit"/>.
    /// </summary>
    public sealed class FootPoundsPerSecond : Power
    {
        private FootPoundsPerSecond()
            : base(UnitBase.FootPoundsPerSecond, "Foot-pound-force per second", "ft lbf/s", 0.7375621492772654)
        {
        }

        #region Singleton Implementation
        /// <summary>
        /// Volatile so that the unlocked null check sees the instance only once its construction
        /// under the lock has completed. Every caller then shares this one object.
        /// </summary>
        private static volatile FootPoundsPerSecond instance;
        private static object syncObject = new object();

        /// <summary>
        /// Gets a static instance of the <see cref="Unit"/>.
        /// </summary>
        public static FootPoundsPerSecond Instance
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
                            instance = new FootPoundsPerSecond();
                        }
                    }
                }

                return instance;
            }
        }
        #endregion


    }
}
