/*
 * Keeps one shared CaloriesPerSecond object, created lazily the first time Instance is read, under
 * double-checked locking.
 */
using VelleNix.Properties;

namespace VelleNix.Units
{
    /// <summary>
    /// Represents the calories per seconds unit.
    /// </summary>
    public sealed class CaloriesPerSecond : Power
    {
        #region Fields (1) 

        private static volatile CaloriesPerSecond instance;
        private static object syncRoot = new object();

        #endregion Fields 

        #region Properties (1) 

        public static CaloriesPerSecond Instance
        {
            get
            {
                // Reads after creation return here without locking; only a read that sees null
                // goes on to the lock and inner check.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new CaloriesPerSecond();
                    }
                }

                return instance;
            }
        }

        #endregion Properties 
    }
}
