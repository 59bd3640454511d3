/*
 * Exposes a single shared Gallons volume unit, created lazily the first time Instance is read,
 * using double-checked locking.
 */
namespace VelleNix.Units
{
    /// <summary>
    /// Instance for measurement of volume in Gallons.
    /// </summary>
    public sealed class Gallons : Volume
    {
        #region Class Variables

        private static volatile Gallons _instance = null;
        private static object syncLock = new object();

        #endregion

        #region Properties

        /// <summary>
        /// Gets the singleton instance.
        /// </summary>
        public static Gallons Instance
        {
            get
            {
                // The unlocked check lets every read after creation return without taking the
                // lock, so only callers arriving while the field is still null contend for
                // syncLock.
                if (_instance == null)
                {
                    lock (syncLock)
                    {
                        if (_instance == null)
                            _instance = new Gallons();
                    }
                }

                return _instance;
            }
        }

        #endregion
    }
}
