/*
 * Exposes a single shared Feet length unit, built lazily on the first read of Instance using
 * double-checked locking.
 */
namespace VelleNix.Units
{
    /// <summary>
    /// Instance for measurement of distance in feet.
    /// </summary>
    public sealed class Feet : Length
    {
        #region Class Variables

        private static volatile Feet _instance = null;
        private static object syncLock = new object();

        #endregion

        #region Properties

        /// <summary>
        /// Gets the singleton instance.
        /// </summary>
        public static Feet Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (syncLock)
                    {
                        // Checked again inside the lock because another thread may have created
                        // the instance while this one waited; without it, two instances could
                        // exist.
                        if (_instance == null)
                            _instance = new Feet();
                    }
                }

                return _instance;
            }
        }

        #endregion
    }
}
