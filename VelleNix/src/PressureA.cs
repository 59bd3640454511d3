/*
 * Defines absolute-pressure units, each a lazily created single instance whose gain says how many
 * of that unit make one pascal. It also converts an absolute pressure to an altitude. That
 * conversion normalizes to PascalsA, inverts the barometric formula from Altitude.cs to get
 * meters, then scales meters to the requested altitude unit. The subclasses differ only in
 * UnitBase value, description, label, gain and rounding digits. Their Instance accessors share one
 * double-checked locking pattern.
 */
using System.Drawing;
using System;
using VelleNix.Resources;

namespace VelleNix
{
    /// <summary>
    /// A collection of measurement units that relate to Absolute Pressure
    /// </summary>
    abstract class PressureA : Unit
    {
        /// <summary>
        /// Registers Altitude as an extra target type, mirroring the AbsolutePressure entry in
        /// Altitude, so the two types convert both ways. The offset is fixed at 0.
        /// </summary>
        protected PressureA(UnitBase unitBase, string description, string label, double gain, int roundDigits)
            : base(UnitType.AbsolutePressure, unitBase, description, label, gain, 0, roundDigits, Color.FromArgb(173, 163, 133))
        {
            ConversionTypes.Add(UnitType.Altitude);
        }
        protected override double ConvertSpecial(double value, Unit UnitTo)
        {
            // Any target that is not an altitude unit throws an ArgumentException with parameter
            // name UnitTo.
            if (UnitTo.Type != UnitType.Altitude)
                throw new ArgumentException(Translations.CannotConvert + " " + Translations.AbsolutePressure + " to " + UnitTo.Description, "UnitTo");

            // The inverse formula is written for pascals, so psi, inHg and the other units are
            // normalized first.
            value = Convert(value, PascalsA.Instance);
            // 0.1902630958088845 is 1/5.25588, the reciprocal of the exponent in
            // Altitude.ConvertSpecial, so this line undoes that formula. 101325 Pa gives 0 m, and
            // about 89875 Pa gives about 1000 m. Pressures above 101325 Pa give negative
            // altitudes. 0 Pa gives about 44331 m, and a negative pressure makes Math.Pow return
            // NaN.
            value = (Math.Pow(value / 101325, 0.1902630958088845) - 1) / (-2.25577E-05);

            // The formula's result is in meters, hence AltitudeMeters as the source unit.
            return Unit.ConvertLinear(value, AltitudeMeters.Instance, UnitTo);
        }
    }
    sealed class PSIA : PressureA
    {
        /// <summary>
        /// The volatile field is read outside the lock. The second null check under syncRoot keeps
        /// two racing threads from each constructing a PSIA.
        /// </summary>
        static volatile PSIA instance;
        static object syncRoot = new object();

        /// <summary>
        /// Gain 0.00014503773773017476 is psi per pascal. It passes 2 rounding digits, the same as
        /// pascals and fewer than any other unit in this file.
        /// </summary>
        private PSIA()
            : base(UnitBase.PSIA, "PSI Absolute", "psi", 0.00014503773773017476, 2)
        {
        }
        internal static PSIA Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new PSIA();
                    }
                }
                return instance;
            }
        }

    }
    sealed class BarA : PressureA
    {
        static volatile BarA instance;
        static object syncRoot = new object();

        /// <summary>
        /// One bar is 100000 Pa, so the gain is 0.00001.
        /// </summary>
        private BarA()
            : base(UnitBase.BarA, "Bar Absolute", "bar", 0.00001, 7)
        {
        }
        internal static BarA Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new BarA();
                    }
                }
                return instance;
            }
        }

    }
    sealed class MillibarA : PressureA
    {
        static volatile MillibarA instance;
        static object syncRoot = new object();

        /// <summary>
        /// Gain 0.01 means 100 Pa per millibar. It uses the same 7 rounding digits as bar.
        /// </summary>
        private MillibarA()
            : base(UnitBase.MillibarA, "Millibar", "mbar", 0.01, 7)
        {
        }
        internal static MillibarA Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new MillibarA();
                    }
                }
                return instance;
            }
        }

    }
    sealed class AtmospheresA : PressureA
    {
        static volatile AtmospheresA instance;
        static object syncRoot = new object();

        /// <summary>
        /// The gain is 1/101325, the reciprocal of the sea-level constant in the altitude formula,
        /// so 1 atm corresponds to 0 m.
        /// </summary>
        private AtmospheresA()
            : base(UnitBase.AtmospheresA, "Atmospheres", "atm", 9.869232667160129E-06, 7)
        {
        }
        internal static AtmospheresA Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new AtmospheresA();
                    }
                }
                return instance;
            }
        }

    }
    sealed class TorrsA : PressureA
    {
        static volatile TorrsA instance;
        static object syncRoot = new object();

        /// <summary>
        /// TorrsA and MillimetersMercuryA carry the identical gain 0.007500616827044659. They
        /// differ in label and in rounding digits, 5 versus 4.
        /// </summary>
        private TorrsA()
            : base(UnitBase.TorrA, "Torr", "Torr", 0.007500616827044659, 5)
        {
        }
        internal static TorrsA Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new TorrsA();
                    }
                }
                return instance;
            }
        }
    }
    sealed class PascalsA : PressureA
    {
        static volatile PascalsA instance;
        static object syncRoot = new object();

        /// <summary>
        /// Gain 1 makes pascals the reference unit. The altitude conversions here and in
        /// Altitude.cs both pass through this instance.
        /// </summary>
        private PascalsA()
            : base(UnitBase.PascalsA, "Pascals", "Pa", 1.0, 2)
        {
        }
        internal static PascalsA Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new PascalsA();
                    }
                }
                return instance;
            }
        }

    }
    sealed class KilopascalsA : PressureA
    {
        static volatile KilopascalsA instance;
        static object syncRoot = new object();

        /// <summary>
        /// One kilopascal is 1000 Pa, giving gain 0.001.
        /// </summary>
        private KilopascalsA()
            : base(UnitBase.KiloPascalsA, "Kilopascals", "kPa", 0.001, 5)
        {
        }
        internal static KilopascalsA Instance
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
    sealed class MegapascalsA : PressureA
    {
        static volatile MegapascalsA instance;
        static object syncRoot = new object();

        /// <summary>
        /// Gain 1E-06 makes megapascal values small, and this unit passes the most rounding digits
        /// in the file, 8.
        /// </summary>
        private MegapascalsA()
            : base(UnitBase.MegaPascalsA, "Megapascals", "MPa", 1E-06, 8)
        {
        }
        internal static MegapascalsA Instance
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
    sealed class MillimetersMercuryA : PressureA
    {
        static volatile MillimetersMercuryA instance;
        static object syncRoot = new object();

        private MillimetersMercuryA()
            : base(UnitBase.MillimetersMercuryA, "Millimeters of mercury", "mmHg", 0.007500616827044659, 4)
        {
        }
        internal static MillimetersMercuryA Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new MillimetersMercuryA();
                    }
                }
                return instance;
            }
        }

    }
    sealed class InchesMercuryA : PressureA
    {
        static volatile InchesMercuryA instance;
        static object syncRoot = new object();

        /// <summary>
        /// Gain 0.00029529987508079483 corresponds to about 3386.39 Pa per inch of mercury.
        /// </summary>
        private InchesMercuryA()
            : base(UnitBase.InchesMercuryA, "Inches of mercury", "inHg", 0.00029529987508079483, 4)
        {
        }
        internal static InchesMercuryA Instance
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
    sealed class InchesWaterA : PressureA
    {
        static volatile InchesWaterA instance;
        static object syncRoot = new object();

        /// <summary>
        /// Gain 0.0040186465198521135 corresponds to about 248.84 Pa per inch of water.
        /// </summary>
        private InchesWaterA()
            : base(UnitBase.InchesWaterA, "Inches of water", "inH2O", 0.0040186465198521135, 4)
        {
        }
        internal static InchesWaterA Instance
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
    sealed class MetersWaterA : PressureA
    {
        static volatile MetersWaterA instance;
        static object syncRoot = new object();

        /// <summary>
        /// Gain 0.000101974428892211 corresponds to about 9806.38 Pa per meter of water.
        /// </summary>
        private MetersWaterA()
            : base(UnitBase.MetersWaterA, "Meters of water", "mH2O", 0.000101974428892211, 5)
        {
        }
        internal static MetersWaterA Instance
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
                return instance;
            }
        }

    }
}
