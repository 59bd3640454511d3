/*
 * Gives one shared Calories object, built on the first read of Instance and returned on every read
 * after.
 */
using VelleNix.Properties;

namespace VelleNix.Units
{
    /// <summary>
    /// Represents the calories unit.
    /// </summary>
    public sealed class Calories : Energy
    {
        #region Fields (1) 

        private static volatile Calories instance;
        private static object syncRoot = new object();

        #endregion Fields 

        #region Properties (1) 

        public static Calories Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        // Checked again under the lock so a thread that waited on syncRoot does
                        // not replace an existing instance.
                        if (instance == null)
                            instance = new Calories();
                    }
                }

                return instance;
            }
        }

        #endregion Properties 
    }
}
