namespace VelleNix.Units
{
    /// <summary>
    /// Defines the <see cref="Calories" />.
    /// </summary>
    public sealed class Calories : Energy
    {
        private Calories() : base(UnitBase.Calories, "Calories", "cal", 0.23884589662749595) { }

        #region Singleton Overrides

        /// <summary>
        /// The _instance.
        /// </summary>
        private static volatile Calories _instance;

        /// <summary>
        /// The _sync root.
        /// </summary>
        private static object _syncRoot = new object();

        /// <summary>
        /// Gets the Instance.
        /// </summary>
        public static Calories Instance
        {
            get
            {
                // Double-checked creation: the inner test, under the lock, keeps concurrent first
                // callers from building more than one instance.
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        if (_instance == null) _instance = new Calories();
                    }
                }

                return _instance;
            }
        }

        #endregion
    }
}
