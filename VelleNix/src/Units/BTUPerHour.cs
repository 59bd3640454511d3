namespace VelleNix.Units
{
    /// <summary>
    /// Defines the <see cref="BTUPerHour" />.
    /// </summary>
    public sealed class BTUPerHour : Power
    {
        private BTUPerHour()
            : base(UnitBase.BTUPerHour, "BTU per hour", "BTU/h", 3.4121416331279417)
        {
        }

        #region Singleton Overrides

        /// <summary>
        /// The _instance.
        /// </summary>
        private static volatile BTUPerHour _instance;

        /// <summary>
        /// The _sync root.
        /// </summary>
        private static object _syncRoot = new object();

        /// <summary>
        /// Gets the Instance.
        /// </summary>
        public static BTUPerHour Instance
        {
            get
            {
                // The fast path returns without locking. The null re-check inside the lock keeps a
                // racing thread from replacing the instance.
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        if (_instance == null) _instance = new BTUPerHour();
                    }
                }

                return _instance;
            }
        }

        #endregion
    }
}
