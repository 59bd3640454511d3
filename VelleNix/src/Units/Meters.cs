/*
 * Returns one shared Meters object, a Length unit, which Instance creates lazily with
 * double-checked locking.
 */
using System;

namespace VelleNix.Units
{
    /// <summary>
    /// Meters (Length)
    /// </summary>
    public sealed class Meters : Length
    {
        private static volatile Meters _instance;

        private static object _syncRoot = new Object();

        /// <summary>
        /// Gets an instance of this Unit.
        /// </summary>
        public static Meters Instance
        {
            get
            {
                // Read without the lock; the volatile field ensures a non-null value points to a
                // fully built object.
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new Meters();
                        }
                    }
                }

                // Every caller gets this same reference.
                return _instance;
            }
        }
    }
}
