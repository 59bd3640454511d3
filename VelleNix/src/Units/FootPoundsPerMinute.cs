namespace VelleNix.Units
{
    /// <summary>
    /// Represents the Foot Pounds per Minute <see cref="Unit"/>.
    /// </summary>
    public sealed class FootPoundsPerMinute : Power
    {
        private FootPoundsPerMinute()
            : base(UnitBase.FootPoundsPerMinute, "Foot-pound-force per minute", "ft lbf/min", 44.253728956635925)
        {
        }

        #region Singleton Implementation
        /// <summary>
        /// Volatile so that the unlocked null check sees the instance only once its construction
        /// under the lock has completed. Every caller then shares this one object.
        /// </summary>
        private static volatile FootPoundsPerMinute instance;
        private static object syncObject = new object();

        /// <summary>
        /// Gets a static instance of the <see cref="Unit"/>.
        /// </summary>
        public static FootPoundsPerMinute Instance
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
                            instance = new FootPoundsPerMinute();
                        }
                    }
                }

                return instance;
            }
        }
        #endregion


    }
}
