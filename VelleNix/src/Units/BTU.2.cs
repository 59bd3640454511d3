/*
 * Gives one shared BTU object, created on the first Instance read and returned unchanged on every
 * later read.
 */
using VelleNix.Properties;

namespace VelleNix.Units
{
    /// <summary>
    /// Represents the BTU unit.
    /// </summary>
    public sealed class BTU : Energy
    {
        #region Fields (1) 

        private static volatile BTU instance;
        private static object syncRoot = new object();

        #endregion Fields 

        #region Properties (1) 

        public static BTU Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        // Repeated inside the lock, so a thread that waited while another created
                        // the instance does not build a second one.
                        if (instance == null)
                            instance = new BTU();
                    }
                }

                return instance;
            }
        }

        #endregion Properties 
    }
}
