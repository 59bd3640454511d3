namespace VelleNix.Units
{
    /// <summary>
    /// Defines the <see cref="BarG" />.
    /// </summary>
    public sealed class BarG : PressureG
    {
        private BarG()
            :base(UnitBase.BarsG, "Bar Gauge", "bar", 0.00001, 7)
        {
        }

        #region Singleton Overrides

        /// <summary>
        /// The _instance.
        /// </summary>
        private static volatile BarG _instance;

        /// <summary>
        /// The _sync root.
        /// </summary>
        private static object _syncRoot = new object();

        /// <summary>
        /// Gets the Instance.
        /// </summary>
        public static BarG Instance
        {
            get
            {
                // After the first creation no lock is taken. The second check inside the lock
                // keeps a racing thread from making another instance.
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        if (_instance == null) _instance = new BarG();
                    }
                }

                return _instance;
            }
        }

        #endregion
    }
}
