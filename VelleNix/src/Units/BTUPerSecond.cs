namespace VelleNix.Units
{
    /// <summary>
    /// Defines the <see cref="BTUPerSecond" />.
    /// </summary>
    public sealed class BTUPerSecond : Power
    {
        private BTUPerSecond()
            : base(UnitBase.BTUPerSecond, "BTU per second", "BTU/s", 0.0009478171203133172)
        {
        }

        #region Singleton Overrides

        /// <summary>
        /// The _instance.
        /// </summary>
        private static volatile BTUPerSecond _instance;

        /// <summary>
        /// The _sync root.
        /// </summary>
        private static object _syncRoot = new object();

        /// <summary>
        /// Gets the Instance.
        /// </summary>
        public static BTUPerSecond Instance
        {
            get
            {
                // Checking before locking keeps later calls lock-free. Checking again inside
                // prevents duplicate creation when threads race.
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        if (_instance == null) _instance = new BTUPerSecond();
                    }
                }

                return _instance;
            }
        }

        #endregion
    }
}
