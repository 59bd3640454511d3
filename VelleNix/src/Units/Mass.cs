using System;

namespace VelleNix.Units
{
    /// <summary>
    /// Base for mass units; the gain is how many of this unit equal one kilogram, with a zero
    /// offset.
    /// </summary>
    public abstract class Mass : Unit
    {
        protected Mass(UnitBase unitBase, String description, String label, double gain)
            : base(UnitType.Mass, unitBase, description, label, gain, 0)
        {
        }
    }

    public sealed class Tons : Mass
    {
        private static volatile Tons instance = null;
        private static Object syncRoot = new Object();

        /// <summary>
        /// The factor is the pound factor divided by 2000 (2.2046 / 2000 ≈ 0.0011023), so 1000 kg
        /// is about 1.102 tn.
        /// </summary>
        private Tons()
            : base(UnitBase.Tons, "Tons", "tn", 0.001102311310924388)
        {
        }

        internal static Tons Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new Tons();
                    }
                }

                return instance;
            }
        }
    }
}
