/*
 * Hands out one shared Inches object, a Length unit, created lazily on the first read of Instance.
 */
using System;

namespace VelleNix.Units
{
    /// <summary>
    /// Inches (Length)
    /// </summary>
    public sealed class Inches : Length
    {
        private static volatile Inches _instance;

        private static object _syncRoot = new Object();

        /// <summary>
        /// Gets an instance of this Unit.
        /// </summary>
        public static Inches Instance
        {
            get
            {
                // Fast path: after the first creation, no lock is taken.
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        // Rechecked inside the lock so that only one thread constructs the object.
                        if (_instance == null)
                        {
                            _instance = new Inches();
                        }
                    }
                }

                return _instance;
            }
        }
    }
}
