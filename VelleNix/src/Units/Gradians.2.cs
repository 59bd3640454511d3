/*
 * Gives out one shared Gradians object, an Angle unit, which is built on the first use of Instance
 * and reused after that.
 */
using System;

namespace VelleNix.Units
{
    /// <summary>
    /// AngleUnit representing a Gradian.
    /// </summary>
    public class Gradians : Angle
    {
        /// <summary>
        /// Volatile so a thread that reads a non-null value sees a fully built object.
        /// </summary>
        private static volatile Gradians _instance;

        private static object _syncRoot = new Object();

        /// <summary>
        /// Gets an instance of this Unit.
        /// </summary>
        public static Gradians Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        // This second check stops a second construction.
                        if (_instance == null)
                        {
                            _instance = new Gradians();
                        }
                    }
                }

                return _instance;
            }
        }
    }
}
