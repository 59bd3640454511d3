/*
 * Defines gauge-pressure units as lazily created single instances. Each one carries the same gain,
 * label and rounding digits as its absolute counterpart in PressureA.cs, but with the GagePressure
 * type and its own UnitBase value. Unlike PressureA, the base class neither registers Altitude as
 * a conversion type nor overrides ConvertSpecial. The altitude formula therefore never applies to
 * gauge values in this code.
 */
using System.Drawing;

namespace VelleNix
{
    /// <summary>
    /// A collection of measurement units that relate to Gage Pressure
    /// </summary>
    abstract class PressureG : Unit
    {
        /// <summary>
        /// The offset is fixed at 0, and the color matches the absolute-pressure and altitude
        /// units.
        /// </summary>
        protected PressureG(UnitBase unitBase, string description, string label, double gain, int roundDigits)
            : base(UnitType.GagePressure, unitBase, description, label, gain, 0, roundDigits, Color.FromArgb(173, 163, 133))
        {
        }
    }
    sealed class PSIG : PressureG
    {
        /// <summary>
        /// This uses the same double-checked locking as every other unit: a volatile field, then a
        /// recheck inside the lock, so only one PSIG is ever built.
        /// </summary>
        static volatile PSIG instance;
        static object syncRoot = new object();

        /// <summary>
        /// Shares the label psi with PSIA, so the label alone does not tell gauge from absolute;
        /// the unit type does.
        /// </summary>
        private PSIG()
            :base(UnitBase.PSIG, "PSI Gauge", "psi", 0.00014503773773017476, 2)
        {
        }
        internal static PSIG Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new PSIG();
                    }
                }
                return instance;
            }
        }

    }
    sealed class BarG : PressureG
    {
        static volatile BarG instance;
        static object syncRoot = new object();

        /// <summary>
        /// Gain 0.00001 follows from 100000 Pa per bar, the same as BarA.
        /// </summary>
        private BarG()
            :base(UnitBase.BarsG, "Bar Gauge", "bar", 0.00001, 7)
        {
        }
        internal static BarG Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new BarG();
                    }
                }
                return instance;
            }
        }

    }
    sealed class MillibarG : PressureG
    {
        static volatile MillibarG instance;
        static object syncRoot = new object();

        /// <summary>
        /// Gain 0.01 means 100 Pa per millibar, with 7 rounding digits like bar.
        /// </summary>
        private MillibarG()
            : base(UnitBase.MillibarsG, "Millibar", "mbar", 0.01, 7)
        {
        }
        internal static MillibarG Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new MillibarG();
                    }
                }
                return instance;
            }
        }

    }
    sealed class AtmospheresG : PressureG
    {
        static volatile AtmospheresG instance;
        static object syncRoot = new object();

        /// <summary>
        /// The gain is 1/101325, the number of atmospheres in one pascal.
        /// </summary>
        private AtmospheresG()
            : base(UnitBase.AtmospheresG, "Atmospheres", "atm", 9.869232667160129E-06, 7)
        {
        }
        internal static AtmospheresG Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new AtmospheresG();
                    }
                }
                return instance;
            }
        }

    }
    sealed class TorrsG : PressureG
    {
        static volatile TorrsG instance;
        static object syncRoot = new object();

        /// <summary>
        /// Same gain as MillimetersMercuryG, so the two differ only in label and rounding digits.
        /// </summary>
        private TorrsG()
            : base(UnitBase.TorrG, "Torr", "Torr", 0.007500616827044659, 5)
        {
        }
        internal static TorrsG Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new TorrsG();
                    }
                }
                return instance;
            }
        }

    }
    sealed class PascalsG : PressureG
    {
        static volatile PascalsG instance;
        static object syncRoot = new object();

        /// <summary>
        /// Gain 1 makes gauge pascals the reference that the other gauge gains are measured
        /// against.
        /// </summary>
        private PascalsG()
            : base(UnitBase.PascalsG, "Pascals", "Pa", 1.0, 2)
        {
        }
        internal static PascalsG Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new PascalsG();
                    }
                }
                return instance;
            }
        }

    }
    sealed class KilopascalsG : PressureG
    {
        static volatile KilopascalsG instance;
        static object syncRoot = new object();

        /// <summary>
        /// One kilopascal is 1000 Pa, giving gain 0.001.
        /// </summary>
        private KilopascalsG()
            : base(UnitBase.KiloPascalsG, "Kilopascals", "kPa", 0.001, 5)
        {
        }
        internal static KilopascalsG Instance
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
    sealed class MegapascalsG : PressureG
    {
        static volatile MegapascalsG instance;
        static object syncRoot = new object();

        /// <summary>
        /// Gain 1E-06 per pascal, with 8 rounding digits, the most in this file.
        /// </summary>
        private MegapascalsG()
            : base(UnitBase.MegaPascalsG, "Megapascals", "MPa", 1E-06, 8)
        {
        }
        internal static MegapascalsG Instance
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
    sealed class MillimetersMercuryG : PressureG
    {
        static volatile MillimetersMercuryG instance;
        static object syncRoot = new object();

        /// <summary>
        /// Gain 0.007500616827044659, identical to TorrsG, with 4 rounding digits instead of 5.
        /// </summary>
        private MillimetersMercuryG()
            : base(UnitBase.MillimetersMercuryG, "Millimeters of mercury", "mmHg", 0.007500616827044659, 4)
        {
        }
        internal static MillimetersMercuryG Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new MillimetersMercuryG();
                    }
                }
                return instance;
            }
        }

    }
}
