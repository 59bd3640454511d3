/*
 * Defines the force units as lazily created singletons on an abstract Force base, with each gain
 * giving how many of that unit make one newton, the unit with gain 1.0. Force fixes the unit type
 * and passes 0 as the last numeric argument for all of them, so each sealed subclass supplies just
 * its base enum, description, label and gain. Each Instance getter creates its object once on
 * first read using double-checked locking on a per-class lock, and the private constructors keep
 * that object the only one.
 */
namespace VelleNix
{
    internal abstract class Force : Unit
    {
        protected Force(Unit.UnitBase unitBase, string description, string label, double gain) : base(Unit.UnitType.Force, unitBase, description, label, gain, 0) { }
    }

    // Newtons
    internal sealed class Newtons : Force
    {
        /// <summary>
        /// Reference unit for force: gain 1.0, so every other force gain here is a count per
        /// newton.
        /// </summary>
        private Newtons() : base(Unit.UnitBase.Newtons, "Newtons", "N", 1.0) { }

        /// <summary>
        /// Marked volatile so a thread reading outside the lock sees either null or a fully built
        /// instance.
        /// </summary>
        private static volatile Newtons instance;
        private static object syncRoot = new System.Object();

        internal static Newtons Instance
        {
            get
            {
                // The outer test avoids locking on every read; the inner test, under the lock,
                // stops a racing thread from replacing the first instance.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new Newtons();
                    }
                }

                return instance;
            }
        }
    }

    // Pounds-force
    internal sealed class PoundsForce : Force
    {
        /// <summary>
        /// About 0.2248 pounds-force in one newton; the ounce and ton gains below derive from it.
        /// </summary>
        private PoundsForce() : base(Unit.UnitBase.PoundsForce, "Pounds-force", "lbf", 0.2248089430997105) { }

        private static volatile PoundsForce instance;
        private static object syncRoot = new System.Object();

        internal static PoundsForce Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new PoundsForce();
                    }
                }

                return instance;
            }
        }
    }

    // Ounces-force
    internal sealed class OuncesForce : Force
    {
        /// <summary>
        /// 16 ounces to the pound: 16 × 0.2248089 ≈ 3.59694.
        /// </summary>
        private OuncesForce() : base(Unit.UnitBase.OuncesForce, "Ounces-force", "ozf", 3.596943089595368) { }

        private static volatile OuncesForce instance;
        private static object syncRoot = new System.Object();

        internal static OuncesForce Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new OuncesForce();
                    }
                }

                return instance;
            }
        }
    }

    // Kilograms-force
    internal sealed class KilogramsForce : Force
    {
        /// <summary>
        /// Kilograms-force per newton; the gram and milligram gains are this scaled by 1000 and by
        /// 1000000.
        /// </summary>
        private KilogramsForce() : base(Unit.UnitBase.KilogramsForce, "Kilograms-force", "kgf", 0.10197162129779283) { }

        private static volatile KilogramsForce instance;
        private static object syncRoot = new System.Object();

        internal static KilogramsForce Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new KilogramsForce();
                    }
                }

                return instance;
            }
        }
    }

    // Grams-force
    internal sealed class GramsForce : Force
    {
        /// <summary>
        /// 1000 × 0.1019716 ≈ 101.97 grams-force per newton.
        /// </summary>
        private GramsForce() : base(Unit.UnitBase.GramsForce, "Grams-force", "gf", 101.97162129779284) { }

        private static volatile GramsForce instance;
        private static object syncRoot = new System.Object();

        internal static GramsForce Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new GramsForce();
                    }
                }

                return instance;
            }
        }
    }

    // Milligrams-force
    internal sealed class MilligramsForce : Force
    {
        /// <summary>
        /// Another factor of 1000 over grams-force: 101.97 × 1000 ≈ 101971.6.
        /// </summary>
        private MilligramsForce() : base(Unit.UnitBase.MilligramsForce, "Milligrams-force", "mgf", 101971.62129779284) { }

        private static volatile MilligramsForce instance;
        private static object syncRoot = new System.Object();

        internal static MilligramsForce Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new MilligramsForce();
                    }
                }

                return instance;
            }
        }
    }

    // Tons-force
    internal sealed class TonsForce : Force
    {
        /// <summary>
        /// The pound-force gain divided by 2000: 0.2248089 / 2000 ≈ 0.00011240, so a ton here is
        /// 2000 pounds-force.
        /// </summary>
        private TonsForce() : base(Unit.UnitBase.TonsForce, "Tons-force", "tnf", 0.00011240447154985525) { }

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
