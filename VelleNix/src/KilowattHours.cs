/*
 * Supplies one shared kilowatt-hour energy unit, created on first access through double-checked
 * locking so that concurrent callers all receive the same object.
 */
using System;

namespace VelleNix
{
    internal sealed class KilowattHours : Energy
    {
        private static volatile KilowattHours instance = null;
        private static Object syncRoot = new Object();

        private KilowattHours()
            : base(UnitBase.KilowattHours, "Kilowatt-hours", "kWh", 0)
        {
        }

        internal static KilowattHours Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        // Rechecked inside the lock so two threads that both passed the first null
                        // check still build only one instance.
                        if (instance == null)
                            instance = new KilowattHours();
                    }
                }

                return instance;
            }
        }
    }
}
