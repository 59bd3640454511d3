/*
 * Exposes the mils-of-water level unit as one lazily created shared instance; its gain 39370.0787…
 * is 1000 / 0.0254, the millimetre unit's gain scaled by 39.37 mils per millimetre.
 */
namespace VelleNix.Units
{
    public sealed partial class WaterMils : WaterLevel
    {
        private WaterMils() : base(UnitBase.WaterMils, "Mils of water", "milsH2O", 39370.07874015748) { }

        private static volatile WaterMils instance;
        private static readonly object syncRoot = new object();

        public static WaterMils Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        // The second null check under the lock stops two racing threads from each
                        // building an instance.
                        if (instance == null)
                        {
                            instance = new WaterMils();
                        }
                    }
                }
                return instance;
            }
        }
    }
}
