namespace VelleNix.Units
{
    /// <summary>
    /// This is the base for shock units. The gains are per g, so Gravities has gain 1.
    /// </summary>
    public abstract class Shock : Unit
    {
        protected Shock(UnitBase unitBase, string description, string label, double gain) : base(UnitType.Shock, unitBase, description, label, gain, 0, System.Drawing.Color.FromArgb(40, 113, 67)) { }
    }

    public sealed class Microgravities : Shock
    {
        /// <summary>
        /// 1 g gives 1000000 µg.
        /// </summary>
        private Microgravities() : base(UnitBase.Microgravities, "Microgravities", "µg", 1000000.0) { }

        private static volatile Microgravities instance;
        private static object syncRoot = new System.Object();

        internal static Microgravities Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new Microgravities();
                    }
                }

                return instance;
            }
        }
    }
}
