/*
 * Holds one shared Amperes object, created on the first Instance read under double-checked
 * locking.
 */
using VelleNix.Properties;

namespace VelleNix.Units
{
    /// <summary>
    /// Represents the amperes unit.
    /// </summary>
    public sealed class Amperes : Current
    {
        #region Fields (1) 

        private static volatile Amperes instance;
        private static object syncRoot = new object();

        #endregion Fields 

        #region Properties (1) 

        public static Amperes Instance
        {
            get
            {
                if (instance == null)
                {
                    // Only the first thread to get here while instance is still null constructs
                    // it; later threads find it set at the inner check.
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new Amperes();
                    }
                }

                return instance;
            }
        }

        #endregion Properties 
    }
}
