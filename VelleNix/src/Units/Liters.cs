/*
 * Hands out one shared Liters object, a Volume unit, created under a lock on the first read of
 * Instance.
 */
using System;

namespace VelleNix.Units
{
    /// <summary>
    /// Liters (Volume)
    /// </summary>
    public sealed class Liters : Volume
    {
        private static volatile Liters _instance;

        private static object _syncRoot = new Object();

        /// <summary>
        /// Gets an instance of this Unit.
        /// </summary>
        public static Liters Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        // Needed because another thread may have created the object while this one
                        // waited for the lock.
                        if (_instance == null)
                        {
                            _instance = new Liters();
                        }
                    }
                }

                return _instance;
            }
        }
    }
}
