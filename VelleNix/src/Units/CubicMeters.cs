using VelleNix.Properties;
using System.Diagnostics.CodeAnalysis;

namespace VelleNix.Units
{
    /// <summary>
    /// Class that represents a set of Cubic Meters
    /// </summary>
    public sealed class CubicMeters : Volume
    {
        #region Fields

        /// <summary>
        /// volatile makes the assignment made under the lock visible to lock-free readers of the
        /// first check.
        /// </summary>
        private static volatile CubicMeters value;
        private static object syncRoot = new object();

        #endregion

        #region Properties

        /// <summary>
        /// Gets an instance of the class
        /// </summary>
        public static CubicMeters Instance
        {
            get
            {
                if (value == null)
                {
                    lock (syncRoot)
                    {
                        // This inner check keeps a thread that waited on the lock from building a
                        // second instance.
                        if (value == null)
                        {
                            value = new CubicMeters();
                        }
                    }
                }

                return value;
            }
        }

        #endregion
    }
}
