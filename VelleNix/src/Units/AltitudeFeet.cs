namespace VelleNix.Units
{
    /// <summary>
    /// Defines the <see cref="AltitudeFeet" />.
    /// </summary>
    public sealed class AltitudeFeet : Altitude
    {
        private AltitudeFeet()
            : base(UnitBase.AltitudeFeet, "Altitude in feet", "ft", 3.280839895013123, 4)
        {
        }

        #region Singleton Overrides

        /// <summary>
        /// The _instance.
        /// </summary>
        private static volatile AltitudeFeet _instance;

        /// <summary>
        /// The _sync root.
        /// </summary>
        private static object _syncRoot = new object();

        /// <summary>
        /// Gets the Instance.
        /// </summary>
        public static AltitudeFeet Instance
        {
            get
            {
                // The outer check skips locking once created. The inner check prevents a second
                // instance when two threads race past the first null test.
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        if (_instance == null) _instance = new AltitudeFeet();
                    }
                }

                return _instance;
            }
        }

        #endregion
    }
}
