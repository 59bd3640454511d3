/*
 * Provides one lazily created, shared Centimeters object through double-checked locking.
 */
using VelleNix.Properties;
using System.Diagnostics.CodeAnalysis;

namespace VelleNix.Units
{
    /// <summary>
    /// Class that represents a set of Centimeters
    /// </summary>
    public sealed class Centimeters : Length
    {
        #region Fields

        /// <summary>
        /// Marked volatile so the unlocked null check sees a fully published reference.
        /// </summary>
        private static volatile Centimeters value;
        private static object syncRoot = new object();

        #endregion

        #region Properties

        /// <summary>
        /// Gets an instance of the class
        /// </summary>
        public static Centimeters Instance
        {
            get
            {
                if (value == null)
                {
                    lock (syncRoot)
                    {
                        // Checked again under the lock so that two threads that both saw null
                        // still create only one instance.
                        if (value == null)
                        {
                            value = new Centimeters();
                        }
                    }
                }

                return value;
            }
        }

        #endregion
    }
}
