/*
 * Keeps one FootPoundsPerHour object, which is created on first access and then returned unchanged
 * by Instance.
 */
using System;

namespace VelleNix.Units
{
    /// <inheritdoc />
    public sealed class FootPoundsPerHour : Power
    {
        private static volatile FootPoundsPerHour instance;
        /// <summary>
        /// This shared lock object serialises only the creation step.
        /// </summary>
        private static object syncRoot = new Object();

        /// <summary>
        /// Returns the static instance of this <see cref="Unit"/>.
        /// </summary>
        public static FootPoundsPerHour Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        // The null test is repeated because an earlier holder of the lock may
                        // already have assigned the object.
                        if (instance == null)
                            instance = new FootPoundsPerHour();
                    }
                }
                return instance;
            }
        }
    }
}
