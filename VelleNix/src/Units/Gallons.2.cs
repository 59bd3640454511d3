/*
 * Lazily creates one shared Gallons object, a Volume unit, and hands it out through Instance using
 * a double-checked lock.
 */
using System;

namespace VelleNix.Units
{
    /// <summary>
    /// Gallons (Volume)
    /// </summary>
    public sealed class Gallons : Volume
    {
        private static volatile Gallons _instance;

        private static object _syncRoot = new Object();

        /// <summary>
        /// Gets an instance of this Unit.
        /// </summary>
        public static Gallons Instance
        {
            get
            {
                // This check takes no lock, so once the object exists, callers skip the lock.
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        // Rechecked under the lock so threads racing here build only one object.
                        if (_instance == null)
                        {
                            _instance = new Gallons();
                        }
                    }
                }

                return _instance;
            }
        }
    }
}
