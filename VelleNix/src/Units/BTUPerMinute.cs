namespace VelleNix.Units
{
    /// <summary>
    /// Defines the <see cref="BTUPerMinute" />.
    /// </summary>
    public sealed class BTUPerMinute : Power
    {
        private BTUPerMinute()
            : base(UnitBase.BTUPerMinute, "BTU per minute", "BTU/min", 0.05686902721879903)
        {
        }

        #region Singleton Overrides

        /// <summary>
        /// The _instance.
        /// </summary>
        private static volatile BTUPerMinute _instance;

        /// <summary>
        /// The _sync root.
        /// </summary>
        private static object _syncRoot = new object();

        /// <summary>
        /// Gets the Instance.
        /// </summary>
        public static BTUPerMinute Instance
        {
            get
            {
                // The lock guards only the first creation. The inner check stops a thread that
                // waited on the lock from creating a second instance.
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        if (_instance == null) _instance = new BTUPerMinute();
                    }
                }

                return _instance;
            }
        }

        #endregion
    }
}
