/*
 * Supplies the single shared microvolt unit of the thermocouple voltage family, created on the
 * first read of Instance and reused afterwards.
 */
using System;

namespace VelleNix.Units
{
    /// <summary>
    /// Singleton implementation of units microvolts of <see cref="VelleNix.Units.VoltageTC" /> class.
    /// </summary>
    public sealed partial class TCMicrovolts : VoltageTC
    {
        /// <summary>
        /// The gain of 1000000 sits beside 1 for volts and 1000 for millivolts in this family.
        /// </summary>
        TCMicrovolts()
            : base(UnitBase.TCMicrovolts, "Microvolts", "µV", 1000000)
        {
        }

        #region Singleton Instance
        private static volatile TCMicrovolts instance;
        private static object syncRoot = new Object();

        /// <summary>Gets the singleton instance.</summary>
        /// <value>The singleton instance.</value>
        public static TCMicrovolts Instance
        {
            get
            {
                if (instance == null)
                {
                    lock(syncRoot)
                    {
                        // Rechecked under the lock so that two threads which both saw null build
                        // only one object.
                        if (instance == null)
                            instance = new TCMicrovolts();
                    }
                }
                return instance;
            }
        }
        #endregion
    }
}
