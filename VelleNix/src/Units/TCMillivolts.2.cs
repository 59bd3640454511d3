/*
 * Supplies the single shared millivolt unit of the thermocouple voltage family, built by a private
 * constructor and handed out through Instance.
 */
using System;

namespace VelleNix.Units
{
    /// <summary>
    /// Singleton implementation of units millivolts of <see cref="VelleNix.Units.VoltageTC" /> class.
    /// </summary>
    public sealed partial class TCMillivolts : VoltageTC
    {
        TCMillivolts()
            : base(UnitBase.TCMillivolts, "Millivolts", "mV", 1000)
        {
        }

        #region Singleton Instance
        /// <summary>
        /// Marked volatile so the unlocked null check reads a reference published by another
        /// thread.
        /// </summary>
        private static volatile TCMillivolts instance;
        private static object syncRoot = new Object();

        /// <summary>Gets the singleton instance.</summary>
        /// <value>The singleton instance.</value>
        public static TCMillivolts Instance
        {
            get
            {
                // The unlocked check lets every read after creation skip the lock.
                if (instance == null)
                {
                    lock(syncRoot)
                    {
                        if (instance == null)
                            instance = new TCMillivolts();
                    }
                }
                return instance;
            }
        }
        #endregion
    }
}
