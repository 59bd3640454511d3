namespace VelleNix.Units
{
    /// <summary>
    /// Represents the Foot Pounds per hour <see cref="Unit"/>.
    /// </summary>
    public sealed class FootPoundsPerHour : Power
    {
        private FootPoundsPerHour()
            : base(UnitBase.FootPoundsPerHour, "Foot-pound-force per hour", "ft lbf/h", 2655.223737398155)
        {
        }

        #region Singleton Implementation
        /// <summary>
        /// Volatile so that the unlocked null check sees the instance only once its construction
        /// under the lock has completed. Every caller then shares this one object.
        /// </summary>
        private static volatile FootPoundsPerHour instance;
        private static object syncObject = new object();

        /// <summary>
        /// Gets a static instance of the <see cref="Unit"/>.
        /// </summary>
        public static FootPoundsPerHour Instance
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
                            instance = new FootPoundsPerHour();
                        }
                    }
                }

                return instance;
            }
        }
        #endregion


    }
}
