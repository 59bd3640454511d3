namespace VelleNix.Units
{
    public sealed class MetersWaterG : PressureG
    {
        /// <summary>
        /// The gain is metres of water per pascal; 10000 Pa gives about 1.0197 mH2O. The last
        /// argument is 5 here, where the inch units pass 4.
        /// </summary>
        private MetersWaterG() : base(UnitBase.MetersWaterG, "Meters of water", "mH2O", 0.000101974428892211, 5) { }

        private static volatile MetersWaterG instance;
        private static object syncRoot = new System.Object();

        internal static MetersWaterG Instance
        {
            get
            {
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
