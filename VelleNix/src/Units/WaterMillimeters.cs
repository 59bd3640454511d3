/*
 * Exposes the millimetres-of-water level unit as one shared instance, built lazily through
 * Instance and passing a gain of 1000 to the WaterLevel base.
 */
namespace VelleNix.Units
{
    public sealed partial class WaterMillimeters : WaterLevel
    {
        private WaterMillimeters() : base(UnitBase.WaterMillimeters, "Millimeters of water", "mmH2O", 1000.0) { }

        /// <summary>
        /// Volatile so that a thread skipping the lock still sees a fully constructed object once
        /// the reference is non-null.
        /// </summary>
        private static volatile WaterMillimeters instance;
        private static readonly object syncRoot = new object();

        public static WaterMillimeters Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            instance = new WaterMillimeters();
                        }
                    }
                }
                return instance;
            }
        }
    }
}
