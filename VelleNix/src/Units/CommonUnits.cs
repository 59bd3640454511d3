/*
 * Defines one process-wide object per measurement unit. Each class belongs to a quantity family
 * such as Flow, Mass, Energy, Torque or PressureA, and its private constructor hands the family
 * base a UnitBase identifier, a display name, an abbreviation and a numeric factor. Callers never
 * construct these classes; they read the static Instance property, which builds the object on
 * first use under a lock and then returns the same reference every time. No state is shared
 * between classes, since each keeps its own instance field and lock object. Within a family the
 * factors agree with standard conversion ratios, so the ratio of two factors relates those two
 * units.
 */
using System;


namespace VelleNix.Units
{
    /// <summary>
    /// Hourly counterpart of GallonsPerMinute in the Flow family; like every class here it is
    /// sealed, so no subclass can add a public constructor and sidestep the singleton accessor.
    /// </summary>
    public sealed class GallonsPerHour : Flow
    {
        /// <summary>
        /// The factor is exactly 60 times the GallonsPerMinute factor (15850.323141488905 × 60 =
        /// 951019.3884893343), because an hour has 60 minutes; all three flow factors describe one
        /// cubic meter per second, as 60000 L/min, 15850.32 US gal/min and 951019.39 US gal/h.
        /// </summary>
        private GallonsPerHour() : base(UnitBase.GallonsPerHour, "Gallons per hour", "GPH", 951019.3884893343) { }

        /// <summary>
        /// Holds the single shared object once built; volatile keeps the write of the finished
        /// object ordered after its construction, so a thread reading it outside the lock never
        /// sees a reference to a half-built unit.
        /// </summary>
        private static volatile GallonsPerHour instance;
        /// <summary>
        /// Lock object used only by Instance; each unit class has its own, so first-time creation
        /// of different units never waits on another.
        /// </summary>
        private static object syncRoot = new Object();

        /// <summary>
        /// Only way to obtain a GallonsPerHour, since the constructor is private; every call after
        /// the first returns the same reference, so two reads can be compared by reference.
        /// </summary>
        public static GallonsPerHour Instance
        {
            get
            {
                // Fast path: once instance is set, the getter returns without taking the lock at
                // all.
                if (instance == null)
                {
                    // Threads that all saw null line up here, and only one at a time runs the
                    // inner check.
                    lock (syncRoot)
                    {
                        // The second check is required because another thread may have created the
                        // object while this one waited for the lock; without it a second object
                        // would overwrite the first and earlier callers would hold a different
                        // reference.
                        if (instance == null)
                            instance = new GallonsPerHour();
                    }
                }

                // If the constructor threw, the exception leaves the lock, instance stays null and
                // the next call simply tries again.
                return instance;
            }
        }
    }

    public sealed class GallonsPerMinute : Flow
    {
        /// <summary>
        /// 15850.323141488905 divided by the LitersPerMinute factor of 60000 gives about 0.264172,
        /// the US gallons in one liter.
        /// </summary>
        private GallonsPerMinute() : base(UnitBase.GallonsPerMinute, "Gallons per minute", "GPM", 15850.323141488905) { }

        private static volatile GallonsPerMinute instance;
        private static object syncRoot = new Object();

        public static GallonsPerMinute Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        // Same inner null check as GallonsPerHour, stopping concurrent first calls
                        // from building two objects.
                        if (instance == null)
                            instance = new GallonsPerMinute();
                    }
                }

                return instance;
            }
        }
    }

    public sealed class Grams : Mass
    {
        /// <summary>
        /// Factor 1000 against the Kilograms factor of 1 matches 1000 g per kg; for example 2.5 kg
        /// corresponds to 2.5 × 1000 = 2500 g. The abbreviation "g" is also used by Gravities, so
        /// only the UnitBase value and family tell them apart.
        /// </summary>
        private Grams()
            : base(UnitBase.Grams, "Grams", "g", 1000)
        {
        }

        private static volatile Grams instance;
        private static object syncRoot = new Object();

        public static Grams Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new Grams();
                    }
                }

                return instance;
            }
        }
    }

    public sealed class GramsForce : Force
    {
        /// <summary>
        /// 101.97162129779284 is exactly 1000 times the KilogramsForce factor; its reciprocal,
        /// about 0.0098067 N, is the weight of one gram under standard gravity, which places the
        /// Force reference at the newton.
        /// </summary>
        private GramsForce() : base(UnitBase.GramsForce, "Grams-force", "gf", 101.97162129779284) { }

        private static volatile GramsForce instance;
        private static object syncRoot = new Object();

        public static GramsForce Instance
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

    public sealed class Gravities : Shock
    {
        /// <summary>
        /// Factor 1.0 makes this the reference of the Shock family.
        /// </summary>
        private Gravities() : base(UnitBase.Gravities, "Gravities", "g", 1.0) { }

        private static volatile Gravities instance;
        private static object syncRoot = new Object();

        public static Gravities Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new Gravities();
                    }
                }

                return instance;
            }
        }
    }

    public sealed class Horsepower : Power
    {
        /// <summary>
        /// 0.0013410220895950279 horsepower per watt is the reciprocal of about 745.7 W per hp, and
        /// 1.341 times the Kilowatts factor of 0.001.
        /// </summary>
        private Horsepower()
            : base(UnitBase.Horsepower, "Horsepower", "hp", 0.0013410220895950279)
        {
        }

        private static volatile Horsepower instance;
        private static object syncRoot = new Object();

        public static Horsepower Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new Horsepower();
                    }
                }

                return instance;
            }
        }
    }
    /// <summary>
    /// Derives from Unit directly rather than from a family class, so its constructor passes
    /// UnitType.AbsoluteHumidity itself, plus two further integers and a fixed RGB color.
    /// </summary>
    public sealed class HumidityA : Unit
    {
        /// <summary>
        /// Having no access modifier, this constructor is private under C# rules, so Instance stays
        /// the only way to get the object.
        /// </summary>
        HumidityA()
            : base(UnitType.AbsoluteHumidity, UnitBase.WaterVaporConc, "Water Vapor Conc.", "mg/mL", 1.0, 0, 5, System.Drawing.Color.FromArgb(25, 136, 201))
        {

        }

        private static volatile HumidityA instance;
        private static object syncRoot = new Object();

        public static HumidityA Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new HumidityA();
                    }
                }

                return instance;
            }
        }
    }

    public sealed class HumidityRH : RelativeHumidity
    {
        /// <summary>
        /// Also implicitly private; factor 1.0 for percent RH within the RelativeHumidity family.
        /// </summary>
        HumidityRH()
            : base(UnitBase.PercentRH, "Relative Humidity", "% RH", 1.0)
        {
        }

        private static volatile HumidityRH instance;
        private static object syncRoot = new Object();

        public static HumidityRH Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new HumidityRH();
                    }
                }

                return instance;
            }
        }
    }

    public sealed class InchPoundsE : Energy
    {
        /// <summary>
        /// 8.850745791327185 in·lbf per joule. InchPoundsT uses the same abbreviation and factor,
        /// so only the base class and UnitBase value separate the energy unit from the torque unit.
        /// </summary>
        private InchPoundsE() : base(UnitBase.InchPoundsEnergyForce, "Inch-pound force", "in lbf", 8.850745791327185) { }

        private static volatile InchPoundsE instance;
        private static object syncRoot = new Object();

        public static InchPoundsE Instance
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


    public sealed class InchPoundsT : Torque
    {
        /// <summary>
        /// Same factor as InchPoundsE because a newton-meter and a joule are both newton times
        /// meter, so each equals 8.8507 in·lbf.
        /// </summary>
        private InchPoundsT() : base(UnitBase.InchPoundsForce, "Inch-pounds force", "in lbf", 8.850745791327185) { }

        private static volatile InchPoundsT instance;
        private static object syncRoot = new Object();

        public static InchPoundsT Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new InchPoundsT();
                    }
                }

                return instance;
            }
        }
    }

    public sealed class InchesMercuryA : PressureA
    {
        /// <summary>
        /// 0.00029529987508079483 inHg per pascal, about 3386.39 Pa per inch of mercury.
        /// </summary>
        private InchesMercuryA()
            : base(UnitBase.InchesMercuryA, "Inches of mercury", "inHg", 0.00029529987508079483, 4)
        {
        }

        private static volatile InchesMercuryA instance;
        private static object syncRoot = new Object();

        public static InchesMercuryA Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new InchesMercuryA();
                    }
                }

                return instance;
            }
        }
    }

    public sealed class InchesMercuryG : PressureG
    {
        /// <summary>
        /// Gauge twin of InchesMercuryA: name, abbreviation, factor and trailing argument are
        /// identical, so the UnitBase value and the PressureG base are the only distinction.
        /// </summary>
        private InchesMercuryG() : base(UnitBase.InchesMercuryG, "Inches of mercury", "inHg", 0.00029529987508079483, 4) { }

        private static volatile InchesMercuryG instance;
        private static object syncRoot = new Object();

        public static InchesMercuryG Instance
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

    public sealed class InchesWaterA : PressureA
    {
        /// <summary>
        /// 0.0040186465198521135 inH2O per pascal, roughly 248.84 Pa per inch of water.
        /// </summary>
        private InchesWaterA()
            : base(UnitBase.InchesWaterA, "Inches of water", "inH2O", 0.0040186465198521135, 4)
        {
        }

        private static volatile InchesWaterA instance;
        private static object syncRoot = new Object();

        public static InchesWaterA Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new InchesWaterA();
                    }
                }

                return instance;
            }
        }
    }

    public sealed class InchesWaterG : PressureG
    {
        /// <summary>
        /// Gauge twin of InchesWaterA with identical values apart from UnitBase and the PressureG
        /// base.
        /// </summary>
        private InchesWaterG() : base(UnitBase.InchesWaterG, "Inches of water", "inH2O", 0.0040186465198521135, 4) { }

        private static volatile InchesWaterG instance;
        private static object syncRoot = new Object();

        public static InchesWaterG Instance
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

    public sealed class Joules : Energy
    {
        /// <summary>
        /// Factor 1.0 marks the joule as the reference the other Energy factors here are expressed
        /// against.
        /// </summary>
        private Joules() : base(UnitBase.Joules, "Joules", "J", 1.0) { }

        private static volatile Joules instance;
        private static object syncRoot = new Object();

        public static Joules Instance
        {
            get
            {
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

    public sealed class Kilocalories : Energy
    {
        /// <summary>
        /// 0.00023884589662749592 kcal per joule, the reciprocal of 4186.8 J per kcal.
        /// </summary>
        private Kilocalories() : base(UnitBase.Kilocalories, "Kilocalories", "kcal", 0.00023884589662749592) { }

        private static volatile Kilocalories instance;
        private static object syncRoot = new Object();

        public static Kilocalories Instance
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

    public sealed class Kilograms : Mass
    {
        /// <summary>
        /// Factor 1 makes the kilogram the Mass reference against which Grams' 1000 is measured.
        /// </summary>
        private Kilograms()
            : base(UnitBase.Kilograms, "Kilograms", "kg", 1)
        {
        }

        private static volatile Kilograms instance;
        private static object syncRoot = new Object();

        public static Kilograms Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new Kilograms();
                    }
                }

                return instance;
            }
        }
    }

    public sealed class KilogramsForce : Force
    {
        /// <summary>
        /// 0.10197162129779283 kgf per newton, the reciprocal of 9.80665 N per kgf.
        /// </summary>
        private KilogramsForce() : base(UnitBase.KilogramsForce, "Kilograms-force", "kgf", 0.10197162129779283) { }

        private static volatile KilogramsForce instance;
        private static object syncRoot = new Object();

        public static KilogramsForce Instance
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

    public sealed class Kilojoules : Energy
    {
        /// <summary>
        /// 0.001 kJ per joule, since 1000 J make one kJ.
        /// </summary>
        private Kilojoules() : base(UnitBase.Kilojoules, "Kilojoules", "KJ", 0.001) { }

        private static volatile Kilojoules instance;
        private static object syncRoot = new Object();

        public static Kilojoules Instance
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

    public sealed class KilometersPerHour : Velocity
    {
        /// <summary>
        /// 3.6 against MetersPerSecond's 1.0, because 3600 s per hour divided by 1000 m per km is
        /// 3.6; for example 10 m/s corresponds to 10 × 3.6 = 36 km/h.
        /// </summary>
        private KilometersPerHour() : base(UnitBase.KilometersPerHour, "Kilometers per hour", "km/h", 3.6) { }

        private static volatile KilometersPerHour instance;
        private static object syncRoot = new Object();

        public static KilometersPerHour Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new KilometersPerHour();
                    }
                }

                return instance;
            }
        }
    }

    public sealed class KilopascalsA : PressureA
    {
        /// <summary>
        /// 0.001 kPa per pascal places the PressureA reference at the pascal, consistent with the
        /// other absolute pressure factors.
        /// </summary>
        private KilopascalsA()
            : base(UnitBase.KiloPascalsA, "Kilopascals", "kPa", 0.001, 5)
        {
        }

        private static volatile KilopascalsA instance;
        private static object syncRoot = new Object();

        public static KilopascalsA Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new KilopascalsA();
                    }
                }

                return instance;
            }
        }
    }

    public sealed class KilopascalsG : PressureG
    {
        /// <summary>
        /// Gauge twin of KilopascalsA, passing the same factor and trailing argument.
        /// </summary>
        private KilopascalsG()
            : base(UnitBase.KiloPascalsG, "Kilopascals", "kPa", 0.001, 5)
        {
        }

        private static volatile KilopascalsG instance;
        private static object syncRoot = new Object();

        public static KilopascalsG Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new KilopascalsG();
                    }
                }

                return instance;
            }
        }
    }

    public sealed class KilowattHours : Energy
    {
        /// <summary>
        /// 2.7777777777777776E-07 is 1 / 3,600,000, because a kilowatt-hour is 1000 W × 3600 s =
        /// 3,600,000 J.
        /// </summary>
        private KilowattHours()
            : base(UnitBase.KilowattHours, "Kilowatt-hours", "kWh", 2.7777777777777776E-07)
        {
        }

        private static volatile KilowattHours instance;
        private static object syncRoot = new Object();

        public static KilowattHours Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new KilowattHours();
                    }
                }

                return instance;
            }
        }
    }

    public sealed class Kilowatts : Power
    {
        /// <summary>
        /// 0.001 kW per watt; dividing the Horsepower factor by this gives 1.341 hp per kW.
        /// </summary>
        private Kilowatts()
            : base(UnitBase.Kilowatts, "Kilowatts", "kW", 0.001)
        {
        }

        private static volatile Kilowatts instance;
        private static object syncRoot = new Object();

        public static Kilowatts Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new Kilowatts();
                    }
                }

                return instance;
            }
        }
    }

    public sealed class Knots : Velocity
    {
        /// <summary>
        /// 1.9438444924406048 kn per m/s follows from a knot being 1852 m per hour: 3600 / 1852 ≈
        /// 1.94384.
        /// </summary>
        private Knots() : base(UnitBase.Knots, "Knots", "kn", 1.9438444924406048) { }

        private static volatile Knots instance;
        private static object syncRoot = new Object();

        public static Knots Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new Knots();
                    }
                }

                return instance;
            }
        }
    }

    public sealed class LitersPerMinute : Flow
    {
        /// <summary>
        /// 60000 L/min equals one cubic meter per second, since that is 1000 L each second times 60
        /// s.
        /// </summary>
        private LitersPerMinute() : base(UnitBase.LitersPerMinute, "Liters per minute", "LPM", 60000.0) { }

        private static volatile LitersPerMinute instance;
        private static object syncRoot = new Object();

        public static LitersPerMinute Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new LitersPerMinute();
                    }
                }

                return instance;
            }
        }
    }

    public sealed class MegapascalsA : PressureA
    {
        /// <summary>
        /// 1E-06 MPa per pascal, one thousandth of the kilopascal factor; it passes 8 as the
        /// trailing argument where kilopascals pass 5.
        /// </summary>
        private MegapascalsA()
            : base(UnitBase.MegaPascalsA, "Megapascals", "MPa", 1E-06, 8)
        {
        }

        private static volatile MegapascalsA instance;
        private static object syncRoot = new Object();

        public static MegapascalsA Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new MegapascalsA();
                    }
                }

                return instance;
            }
        }
    }

    public sealed class MegapascalsG : PressureG
    {
        /// <summary>
        /// Gauge twin of MegapascalsA with the same factor and trailing argument.
        /// </summary>
        private MegapascalsG()
            : base(UnitBase.MegaPascalsG, "Megapascals", "MPa", 1E-06, 8)
        {
        }

        private static volatile MegapascalsG instance;
        private static object syncRoot = new Object();

        public static MegapascalsG Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new MegapascalsG();
                    }
                }

                return instance;
            }
        }
    }

    public sealed class MeterKilograms : Torque
    {
        /// <summary>
        /// Reuses the KilogramsForce factor because a meter-kilogram is one kilogram-force acting
        /// at one meter, so N·m converts to m·kg exactly as N converts to kgf.
        /// </summary>
        private MeterKilograms() : base(UnitBase.MeterKilograms, "Meter kilograms", "m kg", 0.10197162129779283) { }

        private static volatile MeterKilograms instance;
        private static object syncRoot = new Object();

        public static MeterKilograms Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new MeterKilograms();
                    }
                }

                return instance;
            }
        }
    }

    public sealed class MetersPerSecond : Velocity
    {
        /// <summary>
        /// Factor 1.0 makes the meter per second the Velocity reference behind the km/h and knot
        /// factors.
        /// </summary>
        private MetersPerSecond() : base(UnitBase.MetersPerSecond, "Meters per second", "m/s", 1.0) { }

        private static volatile MetersPerSecond instance;
        private static object syncRoot = new Object();

        public static MetersPerSecond Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new MetersPerSecond();
                    }
                }

                return instance;
            }
        }
    }

    public sealed class MetersWaterA : PressureA
    {
        /// <summary>
        /// 0.000101974428892211 mH2O per pascal, about 9806.38 Pa per meter of water.
        /// </summary>
        private MetersWaterA()
            : base(UnitBase.MetersWaterA, "Meters of water", "mH2O", 0.000101974428892211, 5)
        {
        }

        private static volatile MetersWaterA instance;
        private static object syncRoot = new Object();

        public static MetersWaterA Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new MetersWaterA();
                    }
                }

                // Every path through this getter ends here with a reference that another thread
                // may have created; all callers receive that same object.
                return instance;
            }
        }
    }
}
