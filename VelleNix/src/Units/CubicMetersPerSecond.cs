namespace VelleNix.Units
{
    /// <summary>
    /// Defines the <see cref="CubicMetersPerSecond" />.
    /// </summary>
    public sealed class CubicMetersPerSecond : Flow
    {
        private CubicMetersPerSecond() : base(UnitBase.CubicMetersPerSecond, "Cubic meters per second", "m³/s", 1.0) { }

        #region Singleton Overrides

        /// <summary>
        /// The _instance.
        /// </summary>
        private static volatile CubicMetersPerSecond _instance;

        /// <summary>
        /// The _sync root.
        /// </summary>
        private static object _syncRoot = new object();

        /// <summary>
        /// Gets the Instance.
        /// </summary>
        public static CubicMetersPerSecond Instance
        {
            get
            {
                // Skipping the lock once set keeps access cheap. The re-check under the lock
                // ensures that concurrent first calls create only one instance.
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        if (_instance == null) _instance = new CubicMetersPerSecond();
                    }
                }

                return _instance;
            }
        }

        #endregion
    }
}
