/*
 * Defines one sealed class per measurement unit, each handing its base class a UnitBase
 * identifier, a display name, a symbol and a scale factor; pressure units add a trailing integer,
 * and units built directly on Unit also pass a UnitType, a 0 and a System.Drawing color. Within
 * each quantity the factors share one scale: each is how many of that unit make up one reference
 * amount, for example 1,000,000 milligrams, 35.27 ounces or 2.2046 pounds per kilogram. Every
 * class exposes one lazily created shared object through Instance, built under double-checked
 * locking on its own volatile field and lock object. Constructors are private, so Instance is the
 * only way to get an object. Pulse alone overrides ConvertSpecial, routing conversions through a
 * pulse-based rate unit.
 */
namespace VelleNix.Units
{
    /// <summary>
    /// Miles Per Hour
    /// </summary>
    public sealed class MilesPerHour : Velocity
    {
        /// <summary>
        /// The factor 2.2369362920544025 is the number of miles per hour in one meter per second,
        /// so 10 m/s corresponds to about 22.37 mph.
        /// </summary>
        private MilesPerHour() : base(UnitBase.MilesPerHour, "Miles per hour", "mph", 2.2369362920544025) { }

        /// <summary>
        /// Stays null until the first Instance read; volatile so a thread that skips the lock still
        /// sees the fully constructed object written by another thread.
        /// </summary>
        static volatile MilesPerHour instance;
        /// <summary>
        /// Lock object owned by this class alone, so building this unit never waits on another
        /// unit's construction.
        /// </summary>
        static object syncRoot = new System.Object();

        /// <summary>
        /// Double-checked locking: the outer null test avoids the lock once the object exists, and
        /// the inner test under the lock stops two threads that both saw null from each building an
        /// instance. After the first call every read returns the same object.
        /// </summary>
        public static MilesPerHour Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null) instance = new MilesPerHour();
                    }
                }
                return instance;
            }
        }
    }
    /// <summary>
    /// Milliampere
    /// </summary>
    /// <remarks>
    /// Other Names for this Unit - mA
    /// </remarks>
    public sealed class Milliamperes : Current
    {
        /// <summary>
        /// Has no access modifier, which in C# makes it private, so like the other units it can
        /// only be built through Instance. 1000 milliamps make up one ampere.
        /// </summary>
        Milliamperes()
            : base(UnitBase.Milliamperes, "Milliamps", "mA", 1000)
        {
        }

        /// <summary>
        /// Cached single object, published through the volatile write inside the lock.
        /// </summary>
        static volatile Milliamperes instance;
        static object syncRoot = new System.Object();

        /// <summary>
        /// Same double-checked pattern as MilesPerHour.Instance; only the first callers pay for the
        /// lock, later ones return the cached object directly.
        /// </summary>
        public static Milliamperes Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null) instance = new Milliamperes();
                    }
                }
                return instance;
            }
        }
    }
    /// <summary>
    /// Millibar, Absolute
    /// </summary>
    /// <remarks>
    /// Other Names for this Unit - mbarA
    /// </remarks>
    public sealed class MillibarA : PressureA
    {
        /// <summary>
        /// 0.01 is the number of millibar in one pascal, so standard atmospheric pressure of 101325
        /// Pa is 1013.25 mbar. The trailing 7 is passed to PressureA unchanged.
        /// </summary>
        private MillibarA()
            : base(UnitBase.MillibarA, "Millibar", "mbar", 0.01, 7)
        {
        }

        /// <summary>
        /// Shared object, null until Instance first runs.
        /// </summary>
        static volatile MillibarA instance;
        static object syncRoot = new System.Object();

        /// <summary>
        /// Lazily builds the single MillibarA under syncRoot and reuses it afterwards.
        /// </summary>
        public static MillibarA Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null) instance = new MillibarA();
                    }
                }
                return instance;
            }
        }
    }
    /// <summary>
    /// Millibar, Gauge
    /// </summary>
    /// <remarks>
    /// Other Names for this Unit - mbarG
    /// </remarks>
    public sealed class MillibarG : PressureG
    {
        /// <summary>
        /// Same name, symbol "mbar", factor and trailing 7 as MillibarA; only UnitBase.MillibarsG
        /// and the PressureG base class tell gauge from absolute, so the symbol alone cannot
        /// distinguish them.
        /// </summary>
        private MillibarG()
            : base(UnitBase.MillibarsG, "Millibar", "mbar", 0.01, 7)
        {
        }

        static volatile MillibarG instance;
        static object syncRoot = new System.Object();

        /// <summary>
        /// Returns a different object from MillibarA.Instance, since each class keeps its own field
        /// and lock.
        /// </summary>
        public static MillibarG Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null) instance = new MillibarG();
                    }
                }
                return instance;
            }
        }
    }
    /// <summary>
    /// Milligram
    /// One thousandth of a U.S. customary unit of weight and a metric unit of mass equal to one thousandth of a gram, and 35.27 X 10-6 ounce.
    /// </summary>
    public sealed class Milligrams : Mass
    {
        /// <summary>
        /// 1,000,000 milligrams make one kilogram, the same scale on which Ounces uses 35.27 and
        /// Pounds 2.2046.
        /// </summary>
        private Milligrams()
            : base(UnitBase.Milligrams, "Milligrams", "mg", 1000000)
        {
        }

        static volatile Milligrams instance;
        static object syncRoot = new System.Object();

        /// <summary>
        /// Lazily creates the single Milligrams object; the second null check prevents a duplicate
        /// when two threads race past the first.
        /// </summary>
        public static Milligrams Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null) instance = new Milligrams();
                    }
                }
                return instance;
            }
        }
    }
    /// <summary>
    /// Milligrams Force
    /// </summary>
    public sealed class MilligramsForce : Force
    {
        /// <summary>
        /// 101971.62129779284 milligrams-force equal one newton; Newtons uses factor 1.0 on the
        /// same scale, so 2 N is about 203943 mgf.
        /// </summary>
        private MilligramsForce() : base(UnitBase.MilligramsForce, "Milligrams-force", "mgf", 101971.62129779284) { }

        static volatile MilligramsForce instance;
        static object syncRoot = new System.Object();

        /// <summary>
        /// Same double-checked creation as the other units, guarded by this class's own syncRoot.
        /// </summary>
        public static MilligramsForce Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null) instance = new MilligramsForce();
                    }
                }
                return instance;
            }
        }
    }
    /// <summary>
    /// Millimeters of Mercury, Absolute
    /// </summary>
    /// <remarks>
    /// Other Names for this Unit - mmHgA
    /// </remarks>
    public sealed class MillimetersMercuryA : PressureA
    {
        /// <summary>
        /// 0.007500616827044659 mmHg per pascal: 101325 Pa times this factor gives about 760 mmHg.
        /// The trailing 4 is passed to PressureA as given.
        /// </summary>
        private MillimetersMercuryA()
            : base(UnitBase.MillimetersMercuryA, "Millimeters of mercury", "mmHg", 0.007500616827044659, 4)
        {
        }

        static volatile MillimetersMercuryA instance;
        static object syncRoot = new System.Object();

        /// <summary>
        /// Lazily builds the single absolute millimeters-of-mercury object.
        /// </summary>
        public static MillimetersMercuryA Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null) instance = new MillimetersMercuryA();
                    }
                }
                return instance;
            }
        }
    }
    /// <summary>
    /// Millimeters of Mercury, Gauge
    /// </summary>
    /// <remarks>
    /// Other Names for this Unit - mmHgG
    /// </remarks>
    public sealed class MillimetersMercuryG : PressureG
    {
        /// <summary>
        /// Mirrors MillimetersMercuryA with the same symbol and factor; the gauge/absolute
        /// difference lives only in UnitBase.MillimetersMercuryG and the PressureG base class.
        /// </summary>
        private MillimetersMercuryG()
            : base(UnitBase.MillimetersMercuryG, "Millimeters of mercury", "mmHg", 0.007500616827044659, 4)
        {
        }

        static volatile MillimetersMercuryG instance;
        static object syncRoot = new System.Object();

        /// <summary>
        /// Separate cached object from the absolute variant, created on first read.
        /// </summary>
        public static MillimetersMercuryG Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null) instance = new MillimetersMercuryG();
                    }
                }
                return instance;
            }
        }
    }
    /// <summary>
    /// Millivolt
    /// </summary>
    public sealed class Millivolts : Voltage
    {
        /// <summary>
        /// Implicitly private, like Milliamperes; 1000 millivolts make one volt.
        /// </summary>
        Millivolts()
            : base(UnitBase.Millivolts, "Millivolts", "mV", 1000)
        {
        }

        static volatile Millivolts instance;
        static object syncRoot = new System.Object();

        /// <summary>
        /// Double-checked lazy creation of the one Millivolts object.
        /// </summary>
        public static Millivolts Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null) instance = new Millivolts();
                    }
                }
                return instance;
            }
        }
    }
    /// <summary>
    /// Milliwatt
    /// </summary>
    /// <remarks>
    /// Other Names for this Unit - mW
    /// </remarks>
    public sealed class Milliwatts : Power
    {
        /// <summary>
        /// 1000 milliwatts make one watt, so 0.25 W reads as 250 mW.
        /// </summary>
        private Milliwatts()
            : base(UnitBase.Milliwatts, "Milliwatts", "mW", 1000)
        {
        }

        static volatile Milliwatts instance;
        static object syncRoot = new System.Object();

        /// <summary>
        /// Lazily creates and then reuses the single Milliwatts object.
        /// </summary>
        public static Milliwatts Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null) instance = new Milliwatts();
                    }
                }
                return instance;
            }
        }
    }
    /// <summary>
    /// Newton Meters
    /// Torque
    /// </summary>
    /// <remarks>
    /// Other Names for this Unit - N-M, N-m, N·m, mN-m, mN·m, mNm, Mm (das)
    /// </remarks>
    public sealed class NewtonMeters : Torque
    {
        /// <summary>
        /// Factor 1.0 makes the newton meter the reference amount for torque; the symbol is "N m"
        /// with a space, not one of the spellings listed in the remarks.
        /// </summary>
        private NewtonMeters() : base(UnitBase.NewtonMeters, "Newton meters", "N m", 1.0) { }

        static volatile NewtonMeters instance;
        static object syncRoot = new System.Object();

        /// <summary>
        /// Lazily creates the only NewtonMeters object.
        /// </summary>
        public static NewtonMeters Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null) instance = new NewtonMeters();
                    }
                }
                return instance;
            }
        }
    }
    /// <summary>
    /// Newtons
    /// </summary>
    public sealed class Newtons : Force
    {
        /// <summary>
        /// Reference amount for Force: MilligramsForce, OuncesForce and PoundsForce all express
        /// their factors per one newton.
        /// </summary>
        private Newtons() : base(UnitBase.Newtons, "Newtons", "N", 1.0) { }

        static volatile Newtons instance;
        static object syncRoot = new System.Object();

        /// <summary>
        /// Double-checked lazy creation, same as the other Force units.
        /// </summary>
        public static Newtons Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null) instance = new Newtons();
                    }
                }
                return instance;
            }
        }
    }
    /// <summary>
    /// None
    /// </summary>
    public sealed class None : Unit
    {
        /// <summary>
        /// Calls the single-argument base constructor with only UnitType.None; no UnitBase, name,
        /// symbol or factor is given here.
        /// </summary>
        private None() : base(UnitType.None) { }

        static volatile None instance;
        static object syncRoot = new System.Object();

        /// <summary>
        /// Lazily creates the one None object, like every other unit in this namespace.
        /// </summary>
        public static None Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null) instance = new None();
                    }
                }
                return instance;
            }
        }
    }
    /// <summary>
    /// Ounce
    /// One sixteenth of a pound.
    /// </summary>
    public sealed class Ounces : Mass
    {
        /// <summary>
        /// 35.27396194958041 ounces per kilogram; 16 ounces per pound times the Pounds factor
        /// 2.2046226 gives the same 35.27396.
        /// </summary>
        private Ounces()
            : base(UnitBase.Ounces, "Ounces", "oz", 35.27396194958041)
        {
        }

        static volatile Ounces instance;
        static object syncRoot = new System.Object();

        /// <summary>
        /// Cached single Ounces object, created under the lock on first use.
        /// </summary>
        public static Ounces Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null) instance = new Ounces();
                    }
                }
                return instance;
            }
        }
    }
    /// <summary>
    /// Ounces Force
    /// </summary>
    public sealed class OuncesForce : Force
    {
        /// <summary>
        /// 3.596943089595368 ounces-force per newton, which is 16 times PoundsForce's
        /// 0.2248089430997105.
        /// </summary>
        private OuncesForce() : base(UnitBase.OuncesForce, "Ounces-force", "ozf", 3.596943089595368) { }

        static volatile OuncesForce instance;
        static object syncRoot = new System.Object();

        /// <summary>
        /// Lazily creates the single OuncesForce object.
        /// </summary>
        public static OuncesForce Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null) instance = new OuncesForce();
                    }
                }
                return instance;
            }
        }
    }
    /// <summary>
    /// Parts Per Million
    /// CO2 concentration unit
    /// </summary>
    public sealed class PPM : CO2
    {
        /// <summary>
        /// Factor 1 makes ppm the reference amount for CO2.
        /// </summary>
        private PPM() : base(UnitBase.PPM, "Parts per million", "ppm", 1) { }

        static volatile PPM instance;
        static object syncRoot = new System.Object();

        /// <summary>
        /// Same lazy, lock-guarded creation as the other units.
        /// </summary>
        public static PPM Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null) instance = new PPM();
                    }
                }
                return instance;
            }
        }
    }
    /// <summary>
    /// Pounds per square inch, Absolute
    /// </summary>
    /// <remarks>
    /// Other Names for this Unit - psiA
    /// </remarks>
    public sealed class PSIA : PressureA
    {
        /// <summary>
        /// 0.00014503773773017476 psi per pascal, so 101325 Pa is about 14.696 psi. The symbol
        /// "psi" is shared with PSIG.
        /// </summary>
        private PSIA()
            : base(UnitBase.PSIA, "PSI Absolute", "psi", 0.00014503773773017476, 2)
        {
        }

        static volatile PSIA instance;
        static object syncRoot = new System.Object();

        /// <summary>
        /// Returns the single absolute-psi object, built on first read.
        /// </summary>
        public static PSIA Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null) instance = new PSIA();
                    }
                }
                return instance;
            }
        }
    }
    /// <summary>
    /// Pounds per square inch, Gauge
    /// </summary>
    /// <remarks>
    /// Other Names for this Unit - psiG
    /// </remarks>
    public sealed class PSIG : PressureG
    {
        /// <summary>
        /// Same factor, symbol and trailing 2 as PSIA; only UnitBase.PSIG and the PressureG base
        /// separate them.
        /// </summary>
        private PSIG()
            :base(UnitBase.PSIG, "PSI Gauge", "psi", 0.00014503773773017476, 2)
        {
        }

        static volatile PSIG instance;
        static object syncRoot = new System.Object();

        /// <summary>
        /// Separate cached object from PSIA, with its own lock.
        /// </summary>
        public static PSIG Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null) instance = new PSIG();
                    }
                }
                return instance;
            }
        }
    }
    /// <summary>
    /// Pascals, Absolute
    /// </summary>
    /// <remarks>
    /// Other Names for this Unit - PA, PaA
    /// </remarks>
    public sealed class PascalsA : PressureA
    {
        /// <summary>
        /// Factor 1.0: the pascal is the amount that every other absolute pressure factor here is
        /// measured against.
        /// </summary>
        private PascalsA()
            : base(UnitBase.PascalsA, "Pascals", "Pa", 1.0, 2)
        {
        }

        static volatile PascalsA instance;
        static object syncRoot = new System.Object();

        /// <summary>
        /// Lazily creates the single absolute-pascal object.
        /// </summary>
        public static PascalsA Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null) instance = new PascalsA();
                    }
                }
                return instance;
            }
        }
    }
    /// <summary>
    /// Pascals, Gauge
    /// </summary>
    /// <remarks>
    /// Other Names for this Unit - PG, PaG
    /// </remarks>
    public sealed class PascalsG : PressureG
    {
        /// <summary>
        /// Gauge counterpart of PascalsA, also with factor 1.0 and trailing 2.
        /// </summary>
        private PascalsG()
            : base(UnitBase.PascalsG, "Pascals", "Pa", 1.0, 2)
        {
        }

        static volatile PascalsG instance;
        static object syncRoot = new System.Object();

        /// <summary>
        /// Lazily creates the single gauge-pascal object.
        /// </summary>
        public static PascalsG Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null) instance = new PascalsG();
                    }
                }
                return instance;
            }
        }
    }
    /// <summary>
    /// Pasteurization Units
    /// </summary>
    /// <remarks>
    /// Other Names for this Unit - Pu
    /// </remarks>
    public sealed class PasteurizationUnits : Unit
    {
        /// <summary>
        /// Derives from Unit directly, so it passes UnitType.Pasteurization itself, then UnitBase,
        /// name, symbol "PU", factor 1.0, a 0 and a System.Drawing color, instead of a quantity
        /// base class supplying the type.
        /// </summary>
        private PasteurizationUnits()
            : base(UnitType.Pasteurization, UnitBase.PasteurizationUnits, "Pasteurization Units", "PU", 1.0, 0, System.Drawing.Color.HotPink)
        {
        }

        static volatile PasteurizationUnits instance;
        static object syncRoot = new System.Object();

        /// <summary>
        /// Lazily creates the one PasteurizationUnits object.
        /// </summary>
        public static PasteurizationUnits Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null) instance = new PasteurizationUnits();
                    }
                }
                return instance;
            }
        }
    }
    /// <summary>
    /// Pound
    /// One pound of matter = 16 ounces.
    /// </summary>
    public sealed class Pounds : Mass
    {
        /// <summary>
        /// 2.2046226218487757 pounds per kilogram; multiplying by 16 gives the Ounces factor.
        /// </summary>
        private Pounds()
            : base(UnitBase.Pounds, "Pounds", "lb", 2.2046226218487757)
        {
        }

        static volatile Pounds instance;
        static object syncRoot = new System.Object();

        /// <summary>
        /// Double-checked lazy creation of the single Pounds object.
        /// </summary>
        public static Pounds Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null) instance = new Pounds();
                    }
                }
                return instance;
            }
        }
    }
    /// <summary>
    /// Pounds Force
    /// </summary>
    public sealed class PoundsForce : Force
    {
        /// <summary>
        /// 0.2248089430997105 pounds-force per newton, so 100 N is about 22.48 lbf.
        /// </summary>
        private PoundsForce() : base(UnitBase.PoundsForce, "Pounds-force", "lbf", 0.2248089430997105) { }

        static volatile PoundsForce instance;
        static object syncRoot = new System.Object();

        /// <summary>
        /// Lazily creates the single PoundsForce object.
        /// </summary>
        public static PoundsForce Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null) instance = new PoundsForce();
                    }
                }
                return instance;
            }
        }
    }
    /// <summary>
    /// Pulse
    /// One pulse equals one rotation of a turbine inside a flow meter.
    /// </summary>
    public sealed class Pulse : Unit
    {
        /// <summary>
        /// Like PasteurizationUnits it calls the full Unit constructor, with factor 1.0, a 0 and a
        /// color from red 224, green 126, blue 39; name and symbol are both "Pulses".
        /// </summary>
        private Pulse() : base(UnitType.Pulses, UnitBase.Pulses, "Pulses", "Pulses", 1.0, 0, System.Drawing.Color.FromArgb(224, 126, 39)) { }

        static volatile Pulse instance;
        static object syncRoot = new System.Object();

        /// <summary>
        /// Handles conversion to an engineering unit that is built on a rate whose own reference is
        /// this Pulse: the value goes pulses to rate unit to engineering unit in two steps. Every
        /// other target falls through to the base handling.
        /// </summary>
        protected override double ConvertSpecial(double value, Unit UnitTo, params object[] arguments)
        {
            // The as cast yields null for a null target or one that is not an EngineeringUnit,
            // which skips the special path.
            var unit = UnitTo as EngineeringUnit;
            if (unit != null)
            {
                // The target's reference must itself be a RateUnit; otherwise there is no
                // intermediate unit to pass through.
                var baseUnit = unit.ReferenceUnit as RateUnit;
                // Only rates defined on pulses qualify; an engineering unit built on a rate of
                // some other unit is left to the base class.
                if (baseUnit != null && baseUnit.ReferenceUnit == this)
                {
                    // First step: convert pulses into the rate unit with this unit's own Convert,
                    // forwarding the same arguments.
                    double baseValue = Convert(value, baseUnit, arguments);
                    // Second step: the rate unit converts its result on to the engineering unit,
                    // again with the same arguments, so both steps see identical extra inputs.
                    return baseUnit.Convert(baseValue, unit, arguments);
                }
            }
            // Fallback for every target that fails either check.
            return base.ConvertSpecial(value, UnitTo, arguments);
        }

        /// <summary>
        /// Lazily creates the single Pulse object; the chain check above compares against whatever
        /// this property returns.
        /// </summary>
        public static Pulse Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null) instance = new Pulse();
                    }
                }
                return instance;
            }
        }
    }
    /// <summary>
    /// Centimeters
    /// </summary>
    public sealed class RainfallCentimeters : Rainfall
    {
        /// <summary>
        /// 100 centimeters per meter, on the Rainfall scale where RainfallMeters has factor 1. The
        /// symbol is "cmH2O" as written.
        /// </summary>
        private RainfallCentimeters()
            : base(UnitBase.RainCentimeters, "Centimeters of rain", "cmH2O", 100)
        {
        }

        static volatile RainfallCentimeters instance;
        static object syncRoot = new System.Object();

        public static RainfallCentimeters Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null) instance = new RainfallCentimeters();
                    }
                }
                return instance;
            }
        }
    }
    /// <summary>
    /// Feet
    /// </summary>
    public sealed class RainfallFeet : Rainfall
    {
        /// <summary>
        /// 3.280839895013123 feet per meter, so 0.5 m of rain is about 1.64 ft.
        /// </summary>
        private RainfallFeet()
            : base(UnitBase.RainFeet, "Feet of rain", "ftH2O", 3.280839895013123)
        {
        }

        static volatile RainfallFeet instance;
        static object syncRoot = new System.Object();

        public static RainfallFeet Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null) instance = new RainfallFeet();
                    }
                }
                return instance;
            }
        }
    }
    /// <summary>
    /// Inches
    /// </summary>
    public sealed class RainfallInches : Rainfall
    {
        /// <summary>
        /// 39.37007874015748 inches per meter; 0.0254 m of rain gives exactly 1 inch.
        /// </summary>
        private RainfallInches()
            : base(UnitBase.RainInches, "Inches of rain", "inH2O", 39.37007874015748)
        {
        }

        static volatile RainfallInches instance;
        static object syncRoot = new System.Object();

        public static RainfallInches Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null) instance = new RainfallInches();
                    }
                }
                return instance;
            }
        }
    }
    /// <summary>
    /// Inch Per Hour
    /// </summary>
    public sealed class RainfallInchesPerHour : RainfallRate
    {
        /// <summary>
        /// RainfallRate factors line up against one millimeter per second: 1 mm/s is 3600 mm/h, and
        /// 3600 divided by 25.4 is 141.73228346456693 in/h.
        /// </summary>
        private RainfallInchesPerHour()
            : base(UnitBase.RainInchesPerHour, "Inches of rain per hour", "inH2O/h", 141.73228346456693)
        {
        }

        static volatile RainfallInchesPerHour instance;
        static object syncRoot = new System.Object();

        /// <summary>
        /// Lazily creates the single inches-per-hour object.
        /// </summary>
        public static RainfallInchesPerHour Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null) instance = new RainfallInchesPerHour();
                    }
                }
                return instance;
            }
        }
    }
    /// <summary>
    /// Inches Per Minute
    /// </summary>
    public sealed class RainfallInchesPerMinute : RainfallRate
    {
        /// <summary>
        /// 2.362204724409449 in/min per mm/s, which is 60 divided by 25.4.
        /// </summary>
        private RainfallInchesPerMinute()
            : base(UnitBase.RainInchesPerMinute, "Inches of rain per minute", "inH2O/min", 2.362204724409449)
        {
        }

        static volatile RainfallInchesPerMinute instance;
        static object syncRoot = new System.Object();

        public static RainfallInchesPerMinute Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null) instance = new RainfallInchesPerMinute();
                    }
                }
                return instance;
            }
        }
    }
    /// <summary>
    /// Inches Per Second
    /// </summary>
    public sealed class RainfallInchesPerSecond : RainfallRate
    {
        /// <summary>
        /// 0.03937007874015748 in/s per mm/s, that is 1 divided by 25.4.
        /// </summary>
        private RainfallInchesPerSecond()
            : base(UnitBase.RainInchesPerSecond, "Inches of rain per second", "inH2O/s", 0.03937007874015748)
        {
        }

        static volatile RainfallInchesPerSecond instance;
        static object syncRoot = new System.Object();

        public static RainfallInchesPerSecond Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null) instance = new RainfallInchesPerSecond();
                    }
                }
                return instance;
            }
        }
    }
    /// <summary>
    /// Meters
    /// </summary>
    public sealed class RainfallMeters : Rainfall
    {
        /// <summary>
        /// Factor 1 makes the meter the reference amount for Rainfall depths, unlike RainfallRate,
        /// whose factors are per millimeter per second.
        /// </summary>
        private RainfallMeters()
            : base(UnitBase.RainMeters, "Meters of rain", "mH2O", 1)
        {
        }

        static volatile RainfallMeters instance;
        static object syncRoot = new System.Object();

        public static RainfallMeters Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null) instance = new RainfallMeters();
                    }
                }
                return instance;
            }
        }
    }
    /// <summary>
    /// Millimeters
    /// </summary>
    public sealed class RainfallMillimeters : Rainfall
    {
        /// <summary>
        /// 1000 millimeters per meter, so 12 mm of rain is 0.012 m.
        /// </summary>
        private RainfallMillimeters()
            : base(UnitBase.RainMillimeters, "Millimeters of rain", "mmH2O", 1000)
        {
        }

        static volatile RainfallMillimeters instance;
        static object syncRoot = new System.Object();

        public static RainfallMillimeters Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null) instance = new RainfallMillimeters();
                    }
                }
                return instance;
            }
        }
    }
    /// <summary>
    /// Millimeters Per Hour
    /// </summary>
    public sealed class RainfallMillimetersPerHour : RainfallRate
    {
        /// <summary>
        /// 3600.0 mm/h per mm/s, the number of seconds in an hour.
        /// </summary>
        private RainfallMillimetersPerHour()
            : base(UnitBase.RainMillimetersPerHour, "Millimeters of rain per hour", "mmH2O/h", 3600.0)
        {
        }

        static volatile RainfallMillimetersPerHour instance;
        static object syncRoot = new System.Object();

        public static RainfallMillimetersPerHour Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null) instance = new RainfallMillimetersPerHour();
                    }
                }
                return instance;
            }
        }
    }
    /// <summary>
    /// Millimeters Per Minute
    /// </summary>
    public sealed class RainfallMillimetersPerMinute : RainfallRate
    {
        /// <summary>
        /// 60 mm/min per mm/s, the number of seconds in a minute.
        /// </summary>
        private RainfallMillimetersPerMinute()
            : base(UnitBase.RainMillimetersPerMinute, "Millimeters of rain per minute", "mmH2O/min", 60)
        {
        }

        static volatile RainfallMillimetersPerMinute instance;
        static object syncRoot = new System.Object();

        /// <summary>
        /// Lazily creates the single millimeters-per-minute object under its own lock, like every
        /// unit above.
        /// </summary>
        public static RainfallMillimetersPerMinute Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null) instance = new RainfallMillimetersPerMinute();
                    }
                }
                return instance;
            }
        }
    }
}
