/*
 * Lazily builds and hands out a single DewPointDegreesF object through Instance, so all callers
 * share one reference.
 */
using MTCommon.Extensions;
using System;

namespace VelleNix.Units
{
    /// <inheritdoc />
    public sealed class DewPointDegreesF : DewPoint
    {
        /// <summary>
        /// Volatile, so threads that read this field without the lock see the reference once it has
        /// been assigned.
        /// </summary>
        private static volatile DewPointDegreesF instance;
        private static object syncRoot = new Object();

        /// <summary>
        /// Returns the static instance of this <see cref="Unit"/>.
        /// </summary>
        public static DewPointDegreesF Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        // A second check inside the lock keeps two racing first callers from each
                        // creating an object.
                        if (instance == null)
                            instance = new DewPointDegreesF();
                    }
                }
                return instance;
            }
        }
    }
}
