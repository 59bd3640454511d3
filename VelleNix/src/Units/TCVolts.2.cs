using System;

namespace VelleNix.Units
{
    /// <summary>
    /// Singleton implementation of units volts of <see cref="VelleNix.Units.VoltageTC" /> class.
    /// </summary>
    public sealed partial class TCVolts : VoltageTC
    {
        TCVolts()
            : base(UnitBase.TCVolts, "Volts", "V", 1)
        {
        }

        #region Singleton Instance
        private static volatile TCVolts instance;
        private static object syncRoot = new Object();

        /// <summary>Gets the singleton instance.</summary>
        /// <value>The singleton instance.</value>
        public static TCVolts Instance
        {
            get
            {
                if (instance == null)
                {
                    lock(syncRoot)
                    {
                        // The repeated check keeps a thread that waited on the lock from replacing
                        // the instance. Volatile lets the unlocked read see it.
                        if (instance == null)
                            instance = new TCVolts();
                    }
                }
                return instance;
            }
        }
        #endregion
    }
}
