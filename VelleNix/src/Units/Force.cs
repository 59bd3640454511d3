namespace VelleNix.Units
{
    /// <summary>
    /// This is the base for force units. The gains are per newton, so Newtons has gain 1.
    /// </summary>
    public abstract class Force : Unit
    {
        protected Force(UnitBase unitBase, string description, string label, double gain) : base(UnitType.Force, unitBase, description, label, gain, 0) { }
    }

    public sealed class TonsForce : Force
    {
        /// <summary>
        /// This is the lbf gain divided by 2000, a short ton; 1000 N gives about 0.1124 tnf.
        /// </summary>
        private TonsForce() : base(UnitBase.TonsForce, "Tons-force", "tnf", 0.00011240447154985525) { }

        private static volatile TonsForce instance;
        private static object syncRoot = new System.Object();

        internal static TonsForce Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new TonsForce();
                    }
                }

                return instance;
            }
        }
    }
}
