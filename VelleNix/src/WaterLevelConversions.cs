/*
 * Defines water-column units as lazily created singletons on an abstract WaterLevel base that
 * fixes the unit type, a trailing 0 and a shared color. Each gain gives how many of that unit
 * equal one meter of water, the unit with gain 1.0. The length units are plain length conversions,
 * while the PSI unit converts column height to pressure. Each Instance getter builds its object
 * once with double-checked locking on its own lock.
 */
namespace VelleNix
{
    internal abstract class WaterLevel : Unit
    {
        /// <summary>
        /// Every water-level unit gets this one color and the trailing 0; subclasses only choose
        /// base enum, texts and gain.
        /// </summary>
        protected WaterLevel(Unit.UnitBase unitBase, string description, string label, double gain) : base(Unit.UnitType.WaterLevel, unitBase, description, label, gain, 0, System.Drawing.Color.FromArgb(93, 128, 172)) { }
    }

    //Water PSI
    internal sealed class WaterPSI : WaterLevel
    {
        /// <summary>
        /// About 1.4223 psi at the bottom of a one-meter water column, so a 2 m column reads as
        /// about 2.845 psi.
        /// </summary>
        private WaterPSI() : base(Unit.UnitBase.WaterPSI, "PSI", "psi", 1.422295230999439) { }

        private static volatile WaterPSI instance;
        private static object syncRoot = new System.Object();

        internal static WaterPSI Instance
        {
            get
            {
                // The first null test skips locking once the instance exists; the second, under
                // the lock, stops two racing threads from each building one.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new WaterPSI();
                    }
                }

                return instance;
            }
        }
    }

    //Water MilsH2O
    internal sealed class WaterMils : WaterLevel
    {
        /// <summary>
        /// A mil is a thousandth of an inch, so this is 1000 × 39.37008 ≈ 39370.08.
        /// </summary>
        private WaterMils() : base(Unit.UnitBase.WaterMils, "Mils of water", "milsH2O", 39370.07874015748) { }

        private static volatile WaterMils instance;
        private static object syncRoot = new System.Object();

        internal static WaterMils Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new WaterMils();
                    }
                }

                return instance;
            }
        }
    }

    //Water Inches H2O
    internal sealed class WaterInches : WaterLevel
    {
        /// <summary>
        /// 1 / 0.0254 meters per inch ≈ 39.37008. The label inH2O matches the gauge-pressure
        /// inches-of-water unit, but this one is a WaterLevel type with its own base enum.
        /// </summary>
        private WaterInches() : base(Unit.UnitBase.WaterInches, "Inches of water", "inH2O", 39.37007874015748) { }

        private static volatile WaterInches instance;
        private static object syncRoot = new System.Object();

        internal static WaterInches Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new WaterInches();
                    }
                }

                return instance;
            }
        }
    }

    //Water Feet H2O
    internal sealed class WaterFeet : WaterLevel
    {
        /// <summary>
        /// 1 / 0.3048 ≈ 3.28084 feet per meter, the same number the velocity feet-per-second unit
        /// uses.
        /// </summary>
        private WaterFeet() : base(Unit.UnitBase.WaterFeet, "Feet of water", "ftH2O", 3.280839895013123) { }

        private static volatile WaterFeet instance;
        private static object syncRoot = new System.Object();

        internal static WaterFeet Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new WaterFeet();
                    }
                }

                return instance;
            }
        }
    }

    //Water Millimeters H2O
    internal sealed class WaterMillimeters : WaterLevel
    {
        /// <summary>
        /// 1000 millimeters per meter, so a 0.25 m column reads 250 mmH2O.
        /// </summary>
        private WaterMillimeters() : base(Unit.UnitBase.WaterMillimeters, "Millimeters of water", "mmH2O", 1000.0) { }

        private static volatile WaterMillimeters instance;
        private static object syncRoot = new System.Object();

        internal static WaterMillimeters Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new WaterMillimeters();
                    }
                }

                return instance;
            }
        }
    }

    //Water Centimeters H2O
    internal sealed class WaterCentimeters : WaterLevel
    {
        /// <summary>
        /// 100 centimeters per meter.
        /// </summary>
        private WaterCentimeters() : base(Unit.UnitBase.WaterCentimeters, "Centimeters of water", "cmH2O", 100.0) { }

        private static volatile WaterCentimeters instance;
        private static object syncRoot = new System.Object();

        internal static WaterCentimeters Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new WaterCentimeters();
                    }
                }

                return instance;
            }
        }
    }

    //Water Meters H2O
    internal sealed class WaterMeters : WaterLevel
    {
        /// <summary>
        /// Reference unit of this group: gain 1.0, so all other water-level gains are per meter of
        /// water.
        /// </summary>
        private WaterMeters() : base(Unit.UnitBase.WaterMeters, "Meters of water", "mH2O", 1.0) { }

        /// <summary>
        /// Volatile, so threads reading without the lock never see a partly constructed object.
        /// </summary>
        private static volatile WaterMeters instance;
        private static object syncRoot = new System.Object();

        internal static WaterMeters Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new WaterMeters();
                    }
                }

                return instance;
            }
        }
    }
}
