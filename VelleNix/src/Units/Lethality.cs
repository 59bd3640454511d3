using System;

namespace VelleNix.Units
{
    /// <summary>
    /// Lethality (Unitless).
    /// </summary>
    public sealed class Lethality : Unit
    {
        /// <summary>
        /// Volatile stops a thread reading outside the lock from seeing the instance before its
        /// constructor has finished.
        /// </summary>
        private static volatile Lethality _instance;

        private static object _syncRoot = new Object();

        private Lethality()
            // Lethality sums minutes at the reference temperature.
            : base(UnitType.Lethality, UnitBase.Lethality, "Lethality", "min")
        {
        }

        /// <summary>
        /// Gets an instance of this Unit.
        /// </summary>
        public static Lethality Instance
        {
            get
            {
                // Locking happens only while no instance has been created yet.
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        // Checked again after acquiring the lock so that only one shared instance
                        // ever exists.
                        if (_instance == null)
                        {
                            _instance = new Lethality();
                        }
                    }
                }

                return _instance;
            }
        }
    }
}
