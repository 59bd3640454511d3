/*
 * Provides one shared AtmospheresG object, constructed on the first read of Instance with a
 * lock-guarded double null check.
 */
using VelleNix.Properties;

namespace VelleNix.Units
{
    /// <summary>
    /// Represents the atmospheres gauge unit.
    /// </summary>
    public sealed class AtmospheresG : PressureG
    {
        #region Fields (1) 

        /// <summary>
        /// Volatile so the unlocked null check on the fast path reads the value a creating thread
        /// stored, not a cached null.
        /// </summary>
        private static volatile AtmospheresG instance;
        private static object syncRoot = new object();

        #endregion Fields 

        #region Properties (1) 

        public static AtmospheresG Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new AtmospheresG();
                    }
                }

                return instance;
            }
        }

        #endregion Properties 
    }
}
