/*
 * Provides one shared BarG object, constructed the first time Instance is read, with
 * double-checked locking.
 */
using VelleNix.Properties;

namespace VelleNix.Units
{
    /// <summary>
    /// Represents the bar gauge unit.
    /// </summary>
    public sealed class BarG : PressureG
    {
        #region Fields (1) 

        /// <summary>
        /// Volatile so the lock-free null check sees the instance once another thread has stored
        /// it.
        /// </summary>
        private static volatile BarG instance;
        private static object syncRoot = new object();

        #endregion Fields 

        #region Properties (1) 

        public static BarG Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new BarG();
                    }
                }

                return instance;
            }
        }

        #endregion Properties 
    }
}
