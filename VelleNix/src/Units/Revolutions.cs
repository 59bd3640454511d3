/*
 * Supplies one shared Revolutions instance, created on the first read of Instance and returned on
 * every later read.
 */
namespace VelleNix.Units
{
    #region Angle
    /// <summary>
    /// Represents revolutions
    /// </summary>
    public sealed class Revolutions : Angle
    {
        #region Fields

        /// <summary>
        /// Marked volatile so that a thread reading it outside the lock sees the reference another
        /// thread stored.
        /// </summary>
        private static volatile Revolutions _instance;
        private static object _lock = new object();

        #endregion

        #region Properties

        /// <summary>
        /// Gets the singleton instance of this Unit.
        /// </summary>
        /// <value>The Revolutions instance.</value>
        public static Revolutions Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_lock)
                    {
                        // Checked again inside the lock so two threads that both saw null create
                        // only one instance.
                        if (_instance == null)
                            _instance = new Revolutions();
                    }
                }
                return _instance;
            }
        }

        #endregion
    }
    #endregion
}
