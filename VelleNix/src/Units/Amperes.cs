namespace VelleNix.Units
{
    /// <summary>
    /// Defines the <see cref="Amperes" />.
    /// </summary>
    public sealed class Amperes : Current
    {
        Amperes()
            : base(UnitBase.Amperes, "Amps", "A", 1)
        {
        }

        #region Singleton Overrides

        /// <summary>
        /// The _instance.
        /// </summary>
        private static volatile Amperes _instance;

        /// <summary>
        /// The _sync root.
        /// </summary>
        private static object _syncRoot = new object();

        /// <summary>
        /// Gets the Instance.
        /// </summary>
        public static Amperes Instance
        {
            get
            {
                // The lock is taken only while the instance is still null. Re-checking inside it
                // keeps a racing thread from building a second instance.
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        if (_instance == null) _instance = new Amperes();
                    }
                }

                return _instance;
            }
        }

        #endregion
    }
}
