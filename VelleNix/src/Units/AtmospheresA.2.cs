/*
 * Exposes one shared AtmospheresA object, built lazily the first time Instance is read and
 * returned on every later read.
 */
using VelleNix.Properties;

namespace VelleNix.Units
{
    /// <summary>
    /// Represents the atmospheres absolute unit.
    /// </summary>
    public sealed class AtmospheresA : PressureA
    {
        #region Fields (1) 

        private static volatile AtmospheresA instance;
        private static object syncRoot = new object();

        #endregion Fields 

        #region Properties (1) 

        public static AtmospheresA Instance
        {
            get
            {
                if (instance == null)
                {
                    // Taken only while instance is still null, so once it is set reads skip the
                    // lock; the inner check prevents a second construction.
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new AtmospheresA();
                    }
                }

                return instance;
            }
        }

        #endregion Properties 
    }
}
