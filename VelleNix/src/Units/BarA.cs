namespace VelleNix.Units
{
    /// <summary>
    /// Defines the <see cref="BarA" />.
    /// </summary>
    public sealed class BarA : PressureA
    {
        private BarA()
            : base(UnitBase.BarsA, "Bar Absolute", "bar", 0.00001, 7)
        {
        }

        #region Singleton Overrides

        /// <summary>
        /// The _instance.
        /// </summary>
        private static volatile BarA _instance;

        /// <summary>
        /// The _sync root.
        /// </summary>
        private static object _syncRoot = new object();

        /// <summary>
        /// Gets the Instance.
        /// </summary>
        public static BarA Instance
        {
            get
            {
                // The unlocked test is the fast path. The locked re-test keeps two threads that
                // saw null from both constructing an instance.
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        if (_instance == null) _instance = new BarA();
                    }
                }

                return _instance;
            }
        }

        #endregion
    }
}
