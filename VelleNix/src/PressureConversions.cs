/*
 * Defines three gauge-pressure units as lazily created singletons deriving from PressureG, each
 * passing a base enum, texts, a gain and a trailing integer to its constructor. Each Instance
 * getter creates the object once using double-checked locking on that class's own lock.
 */
namespace VelleNix
{
    // Inches of mercury
    internal sealed class InchesMercuryG : PressureG
    {
        /// <summary>
        /// Unlike the Energy or Force bases, PressureG takes a fifth argument; inches of mercury
        /// and inches of water pass 4, while meters of water passes 5.
        /// </summary>
        private InchesMercuryG() : base(Unit.UnitBase.InchesMercuryG, "Inches of mercury", "inHg", 0.00029529987508079483, 4) { }

        private static volatile InchesMercuryG instance;
        private static object syncRoot = new System.Object();

        internal static InchesMercuryG Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new InchesMercuryG();
                    }
                }

                return instance;
            }
        }
    }

    // Inches of water
    internal sealed class InchesWaterG : PressureG
    {
        /// <summary>
        /// This gain is about 13.6 times the inches-of-mercury gain (0.0040186 / 0.0002953), the
        /// density ratio of mercury to water.
        /// </summary>
        private InchesWaterG() : base(Unit.UnitBase.InchesWaterG, "Inches of water", "inH2O", 0.0040186465198521135, 4) { }

        private static volatile InchesWaterG instance;
        private static object syncRoot = new System.Object();

        internal static InchesWaterG Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new InchesWaterG();
                    }
                }

                return instance;
            }
        }
    }

    // Meters of water
    internal sealed class MetersWaterG : PressureG
    {
        private MetersWaterG() : base(Unit.UnitBase.MetersWaterG, "Meters of water", "mH2O", 0.000101974428892211, 5) { }

        private static volatile MetersWaterG instance;
        private static object syncRoot = new System.Object();

        internal static MetersWaterG Instance
        {
            get
            {
                // Skips the lock once created; the check inside the lock stops a second
                // construction if threads race.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new MetersWaterG();
                    }
                }

                return instance;
            }
        }
    }
}
