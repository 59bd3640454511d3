namespace VelleNix.Units
{
    /// <summary>
    /// Defines the <see cref="AtmospheresA" />.
    /// </summary>
    public sealed class AtmospheresA : PressureA
    {
        private AtmospheresA()
            : base(UnitBase.AtmospheresA, "Atmospheres", "atm", 9.869232667160129E-06, 7)
        {
        }

        #region Singleton Overrides

        /// <summary>
        /// The _instance.
        /// </summary>
        private static volatile AtmospheresA _instance;

        /// <summary>
        /// The _sync root.
        /// </summary>
        private static object _syncRoot = new object();

        /// <summary>
        /// Gets the Instance.
        /// </summary>
        public static AtmospheresA Instance
        {
            get
            {
                // The unlocked check avoids locking on every access. The locked re-check stops two
                // racing threads from each creating an instance.
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        if (_instance == null) _instance = new AtmospheresA();
                    }
                }

                return _instance;
            }
        }

        #endregion
    }
}
