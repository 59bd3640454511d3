namespace VelleNix.Units
{
    /// <summary>
    /// Defines the <see cref="AltitudeMeters" />.
    /// </summary>
    public sealed class AltitudeMeters : Altitude
    {
        private AltitudeMeters()
            : base(UnitBase.AltitudeMeters, "Altitude in meters", "m", 1, 4)
        {
        }

        #region Singleton Overrides

        /// <summary>
        /// The _instance.
        /// </summary>
        private static volatile AltitudeMeters _instance;

        /// <summary>
        /// The _sync root.
        /// </summary>
        private static object _syncRoot = new object();

        /// <summary>
        /// Gets the Instance.
        /// </summary>
        public static AltitudeMeters Instance
        {
            get
            {
                // Double-checked locking: only the first caller pays for the lock. The re-check
                // inside the lock stops a racing thread from creating another instance.
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        if (_instance == null) _instance = new AltitudeMeters();
                    }
                }

                return _instance;
            }
        }

        #endregion
    }
}
