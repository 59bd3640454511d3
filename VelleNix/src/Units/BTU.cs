namespace VelleNix.Units
{
    /// <summary>
    /// Defines the <see cref="BTU" />.
    /// </summary>
    public sealed class BTU : Energy
    {
        private BTU() : base(UnitBase.BTU, "British thermal units", "BTU", 0.0009478171203133172) { }

        #region Singleton Overrides

        /// <summary>
        /// The _instance.
        /// </summary>
        private static volatile BTU _instance;

        /// <summary>
        /// The _sync root.
        /// </summary>
        private static object _syncRoot = new object();

        /// <summary>
        /// Gets the Instance.
        /// </summary>
        public static BTU Instance
        {
            get
            {
                // Only creation is locked. Re-checking under the lock keeps two threads that both
                // saw null from each creating one.
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        if (_instance == null) _instance = new BTU();
                    }
                }

                return _instance;
            }
        }

        #endregion
    }
}
