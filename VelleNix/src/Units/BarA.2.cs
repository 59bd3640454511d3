/*
 * Exposes one shared BarA object, built lazily on the first read of Instance and reused after
 * that.
 */
using VelleNix.Properties;

namespace VelleNix.Units
{
    /// <summary>
    /// Represents the bar absolute unit.
    /// </summary>
    public sealed class BarA : PressureA
    {
        #region Fields (1) 

        private static volatile BarA instance;
        private static object syncRoot = new object();

        #endregion Fields 

        #region Properties (1) 

        public static BarA Instance
        {
            get
            {
                if (instance == null)
                {
                    // Entered only while instance is null; the null check repeated inside keeps
                    // creation to a single object.
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new BarA();
                    }
                }

                return instance;
            }
        }

        #endregion Properties 
    }
}
