/*
 * Defines the energy units as lazily created singletons on one abstract base, each fixing a
 * description, a label and a gain counted against joules, which carry gain 1.0. Energy pins the
 * unit type to Energy and the last numeric argument to 0, so each sealed subclass only picks its
 * base enum, texts and gain. Each subclass builds its single instance on the first read of
 * Instance, guarded by double-checked locking on its own lock object. Its private constructor
 * keeps other code from making more.
 */
namespace VelleNix
{
    internal abstract class Energy : Unit
    {
        /// <summary>
        /// Every energy unit goes through this constructor, so a new energy unit needs only its
        /// base enum, texts and gain; the type and the trailing 0 cannot differ between them.
        /// </summary>
        protected Energy(Unit.UnitBase unitBase, string description, string label, double gain) : base(Unit.UnitType.Energy, unitBase, description, label, gain, 0) { }
    }

    // Joules
    internal sealed class Joules : Energy
    {
        /// <summary>
        /// Gain 1.0 makes joules the reference that the other energy gains are counted against.
        /// </summary>
        private Joules() : base(Unit.UnitBase.Joules, "Joules", "J", 1.0) { }

        /// <summary>
        /// Volatile keeps another thread from seeing the reference before the constructor has
        /// finished writing the object.
        /// </summary>
        private static volatile Joules instance;
        private static object syncRoot = new System.Object();

        internal static Joules Instance
        {
            get
            {
                // The outer check lets every read after creation skip the lock; the inner check
                // stops a second thread that also saw null from building a second instance once it
                // gets the lock.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new Joules();
                    }
                }

                return instance;
            }
        }
    }

    // Kilojoules
    internal sealed class Kilojoules : Energy
    {
        /// <summary>
        /// 0.001 is the number of kilojoules in one joule; the same reading holds for every gain
        /// below, e.g. 1 J is about 0.2388 cal.
        /// </summary>
        private Kilojoules() : base(Unit.UnitBase.Kilojoules, "Kilojoules", "KJ", 0.001) { }

        private static volatile Kilojoules instance;
        private static object syncRoot = new System.Object();

        internal static Kilojoules Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new Kilojoules();
                    }
                }

                return instance;
            }
        }
    }

    // Calories
    internal sealed class Calories : Energy
    {
        private Calories() : base(Unit.UnitBase.Calories, "Calories", "cal", 0.23884589662749595) { }

        private static volatile Calories instance;
        private static object syncRoot = new System.Object();

        internal static Calories Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new Calories();
                    }
                }

                return instance;
            }
        }
    }

    // Kilocalories
    internal sealed class Kilocalories : Energy
    {
        /// <summary>
        /// 1000 times smaller than the calorie gain, matching 1 kcal = 1000 cal.
        /// </summary>
        private Kilocalories() : base(Unit.UnitBase.Kilocalories, "Kilocalories", "kcal", 0.00023884589662749592) { }

        private static volatile Kilocalories instance;
        private static object syncRoot = new System.Object();

        internal static Kilocalories Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new Kilocalories();
                    }
                }

                return instance;
            }
        }
    }

    // BTU
    internal sealed class BTU : Energy
    {
        private BTU() : base(Unit.UnitBase.BTU, "British thermal units", "BTU", 0.0009478171203133172) { }

        private static volatile BTU instance;
        private static object syncRoot = new System.Object();

        internal static BTU Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new BTU();
                    }
                }

                return instance;
            }
        }
    }

    // Electronvolts
    internal sealed class Electronvolts : Energy
    {
        /// <summary>
        /// Computed at construction: 1 / 1.60217733e-19 joules per electronvolt gives about
        /// 6.2415e18 eV in one joule, with Math.Pow(10, -19) supplying the exponent.
        /// </summary>
        private Electronvolts() : base(Unit.UnitBase.Electronvolts, "Electronvolts", "eV", 1 / (1.60217733 * System.Math.Pow(10, -19))) { }

        private static volatile Electronvolts instance;
        private static object syncRoot = new System.Object();

        internal static Electronvolts Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new Electronvolts();
                    }
                }

                return instance;
            }
        }
    }

    // Foot-pounds force
    internal sealed class FootPoundsForceE : Energy
    {
        /// <summary>
        /// Uses the FootPoundsEnergyForce base, not the FootPoundsForce base that the torque unit
        /// with the same label and gain uses, so the two stay distinct units.
        /// </summary>
        private FootPoundsForceE() : base(Unit.UnitBase.FootPoundsEnergyForce, "Foot-pounds force", "ft lbf", 0.7375621492772654) { }

        private static volatile FootPoundsForceE instance;
        private static object syncRoot = new System.Object();

        internal static FootPoundsForceE Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new FootPoundsForceE();
                    }
                }

                return instance;
            }
        }
    }

    // Inch-pound force
    internal sealed class InchPoundsE : Energy
    {
        /// <summary>
        /// 12 times the foot-pound gain (12 × 0.73756 ≈ 8.8507), since a foot holds 12 inches.
        /// </summary>
        private InchPoundsE() : base(Unit.UnitBase.InchPoundsEnergyForce, "Inch-pound force", "in lbf", 8.850745791327185) { }

        private static volatile InchPoundsE instance;
        private static object syncRoot = new System.Object();

        internal static InchPoundsE Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new InchPoundsE();
                    }
                }

                return instance;
            }
        }
    }
}
