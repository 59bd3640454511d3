namespace VelleNix.Units
{
    /// <summary>
    /// Represents the Feet per second <see cref="Unit"/>.
    /// </summary>
    public sealed class FeetPerSecond : Velocity
    {
        private FeetPerSecond() : base(UnitBase.FeetPerSecond, "Feet per second", "fps", 3.280839895013123) { }

        #region Singleton Implementation
        /// <summary>
        /// Volatile so that the unlocked null check sees the instance only once its construction
        /// under the lock has completed. Every caller then shares this one object.
        /// </summary>
        private static volatile FeetPerSecond instance;
        private static object syncObject = new object();

        /// <summary>
        /// Gets a static instance of the <see cref="Unit"/>.
        /// </summary>
        public static FeetPerSecond Instance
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
                            instance = new FeetPerSecond();
                        }
                    }
                }

                return instance;
            }
        }
        #endregion


    }
}
