/*
 * Supplies one shared FootPoundsForceE object, which is constructed lazily on the first read of
 * Instance.
 */
using System;

namespace VelleNix.Units
{
    /// <inheritdoc />
    public sealed class FootPoundsForceE : Energy
    {
        /// <summary>
        /// Volatile, so threads that check it outside the lock see the assigned object.
        /// </summary>
        private static volatile FootPoundsForceE instance;
        private static object syncRoot = new Object();

        /// <summary>
        /// Returns the static instance of this <see cref="Unit"/>.
        /// </summary>
        public static FootPoundsForceE Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        // This recheck inside the lock guarantees that only the first thread to
                        // enter constructs the object.
                        if (instance == null)
                            instance = new FootPoundsForceE();
                    }
                }
                return instance;
            }
        }
    }
}
