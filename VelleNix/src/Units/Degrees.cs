using VelleNix.Properties;
using System.Diagnostics.CodeAnalysis;

namespace VelleNix.Units
{
    /// <summary>
    /// Class that represents a set of angles measured in degrees
    /// </summary>
    public class Degrees : Angle
    {
        #region Fields

        /// <summary>
        /// volatile publishes the instance set under the lock to threads that read it without
        /// locking.
        /// </summary>
        private static volatile Degrees value;
        private static object syncRoot = new object();

        #endregion

        #region Properties

        /// <summary>
        /// Gets an instance of the class
        /// </summary>
        public static Degrees Instance
        {
            get
            {
                if (value == null)
                {
                    lock (syncRoot)
                    {
                        // Repeated under the lock, so concurrent first calls still produce a
                        // single shared instance.
                        if (value == null)
                        {
                            value = new Degrees();
                        }
                    }
                }

                return value;
            }
        }

        #endregion
    }
}
