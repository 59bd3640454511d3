/*
 * Keeps one shared Kilometers object, a Length unit, which is made on the first read of Instance
 * and returned on every later read.
 */
using System;

namespace VelleNix.Units
{
    /// <summary>
    /// Kilometers (Length)
    /// </summary>
    public sealed class Kilometers : Length
    {
        private static volatile Kilometers _instance;

        /// <summary>
        /// Static lock object private to this class, so no outside code can hold it.
        /// </summary>
        private static object _syncRoot = new Object();

        /// <summary>
        /// Gets an instance of this Unit.
        /// </summary>
        public static Kilometers Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new Kilometers();
                        }
                    }
                }

                return _instance;
            }
        }
    }
}
