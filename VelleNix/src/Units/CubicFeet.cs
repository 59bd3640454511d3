using VelleNix.Properties;
using System.Diagnostics.CodeAnalysis;

namespace VelleNix.Units
{
    /// <summary>
    /// Class that represents a set of Cubic Feet
    /// </summary>
    public sealed class CubicFeet : Volume
    {
        #region Fields

        /// <summary>
        /// volatile lets threads that skip the lock still see the instance written inside it.
        /// </summary>
        private static volatile CubicFeet value;
        private static object syncRoot = new object();

        #endregion

        #region Properties

        /// <summary>
        /// Gets an instance of the class
        /// </summary>
        public static CubicFeet Instance
        {
            get
            {
                if (value == null)
                {
                    lock (syncRoot)
                    {
                        // The second check inside the lock stops two racing threads from each
                        // creating an instance.
                        if (value == null)
                        {
                            value = new CubicFeet();
                        }
                    }
                }

                return value;
            }
        }

        #endregion
    }
}
