namespace VelleNix.Units
{
    /// <summary>
    /// Defines the <see cref="AtmospheresG" />.
    /// </summary>
    public sealed class AtmospheresG : PressureG
    {
        private AtmospheresG()
            : base(UnitBase.AtmospheresG, "Atmospheres", "atm", 9.869232667160129E-06, 7)
        {
        }

        #region Singleton Overrides

        /// <summary>
        /// The _instance.
        /// </summary>
        private static volatile AtmospheresG _instance;

        /// <summary>
        /// The _sync root.
        /// </summary>
        private static object _syncRoot = new object();

        /// <summary>
        /// Gets the Instance.
        /// </summary>
        public static AtmospheresG Instance
        {
            get
            {
                // The first null test skips the lock after creation. The second, under the lock,
                // keeps a second instance from being built by a racing thread.
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        if (_instance == null) _instance = new AtmospheresG();
                    }
                }

                return _instance;
            }
        }

        #endregion
    }
}
