/*
 * Volts is a Voltage unit with gain 1, shared as a single instance that only Instance can create.
 */
using System;

namespace VelleNix.Units
{
    public sealed partial class Volts : Voltage
    {
        Volts()
            : base(UnitBase.Volts, "Volts", "V", 1)
        {
        }

        private static volatile Volts _instance;
        private static object _syncRoot = new Object();

        public static Volts Instance
        {
            get
            {
                // The lock is taken only while _instance is null, and the inner check stops a
                // second creation.
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new Volts();
                        }
                    }
                }
                return _instance;
            }
        }
    }
}
