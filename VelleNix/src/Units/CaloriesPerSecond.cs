/*
 * Provides one lazily created, shared power unit labelled "cal/s", built with its factor and names
 * passed to the Power base.
 */
namespace VelleNix.Units
{
    /// <summary>
    /// Defines the <see cref="CaloriesPerSecond" />.
    /// </summary>
    public sealed class CaloriesPerSecond : Power
    {
        private CaloriesPerSecond()
            : base(UnitBase.CaloriesPerSecond, "Calories per second", "cal/s", 0.23884589662749595)
        {
        }

        #region Singleton Overrides

        /// <summary>
        /// The _instance.
        /// </summary>
        private static volatile CaloriesPerSecond _instance;

        /// <summary>
        /// The _sync root.
        /// </summary>
        private static object _syncRoot = new object();

        /// <summary>
        /// Gets the Instance.
        /// </summary>
        public static CaloriesPerSecond Instance
        {
            get
            {
                // The unlocked check skips the lock once the instance exists. The repeated check
                // inside the lock keeps two threads that both saw null from each building one.
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        if (_instance == null) _instance = new CaloriesPerSecond();
                    }
                }

                return _instance;
            }
        }

        #endregion
    }
}
