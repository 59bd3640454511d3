using VelleNix.Properties;
using System.Diagnostics.CodeAnalysis;

namespace VelleNix.Units
{
    /// <summary>
    /// Class that represents a set of Cubic Inches
    /// </summary>
    public sealed class CubicInches : Volume
    {
        #region Fields

        /// <summary>
        /// volatile ensures a thread reading outside the lock sees the instance assigned inside it.
        /// </summary>
        private static volatile CubicInches value;
        private static object syncRoot = new object();

        #endregion

        #region Properties

        /// <summary>
        /// Gets an instance of the class
        /// </summary>
        public static CubicInches Instance
        {
            get
            {
                if (value == null)
                {
                    lock (syncRoot)
                    {
                        // Rechecked under the lock, so only the first thread to enter constructs
                        // the instance.
                        if (value == null)
                        {
                            value = new CubicInches();
                        }
                    }
                }

                return value;
            }
        }

        #endregion
    }
}
