/*
 * Defines altitude units in meters and feet, each a lazily created single instance, and converts
 * an altitude to an absolute pressure. The value is first brought to meters, then the
 * standard-atmosphere barometric formula turns it into pascals, and the pascals are scaled to the
 * requested pressure unit. PressureA.cs runs the same formula in reverse.
 */
using System;
using System.Drawing;
using VelleNix.Resources;

namespace VelleNix
{ 
    /// <summary>
    /// A collection of measurement units that relate to Altitude
    /// </summary>
    abstract class Altitude : Unit
    {
        /// <summary>
        /// Fixes the offset at 0, so the two altitude units differ only by gain. Registers
        /// AbsolutePressure as the one extra target type, which ConvertSpecial handles.
        /// </summary>
        protected Altitude(UnitBase unitBase, string description, string label, double gain, int roundDigits)
            : base(UnitType.Altitude, unitBase, description, label, gain, 0, roundDigits, Color.FromArgb(173, 163, 133))
        {
            ConversionTypes.Add(UnitType.AbsolutePressure);
        }
        protected override double ConvertSpecial(double value, Unit UnitTo)
        {
            if (UnitTo.Type != UnitType.AbsolutePressure)
                throw new ArgumentException(Translations.CannotConvert + " " + Translations.Altitude + " to " + UnitTo.Description, "UnitTo");

            // The formula below is written for meters, so a value in feet must be normalized
            // first.
            value = Convert(value, AltitudeMeters.Instance);
            //Result will be in Pascals
            value = 101325 * Math.Pow((1-2.25577E-05 * value), 5.25588);

            // Example: 1000 m gives 101325 × 0.9774423^5.25588 ≈ 89875 Pa before scaling, and 0 m
            // gives 101325 Pa. Above about 44331 m the base goes negative, and Math.Pow returns
            // NaN.
            return Unit.ConvertLinear(value, PascalsA.Instance, UnitTo);
        }
    }
    sealed class AltitudeMeters : Altitude
    {
        static volatile AltitudeMeters instance;
        static object syncRoot = new object();

        private AltitudeMeters()
            : base(UnitBase.AltitudeMeters, "Altitude in meters", "m", 1, 4)
        {
        }

        internal static AltitudeMeters Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new AltitudeMeters();
                    }
                }
                return instance;
            }
        }
    }
    sealed class AltitudeFeet : Altitude
    {
        static volatile AltitudeFeet instance;
        static object syncRoot = new object();

        /// <summary>
        /// Gain 3.280839895013123 is feet per meter, relative to the gain of 1 on AltitudeMeters.
        /// </summary>
        private AltitudeFeet()
            : base(UnitBase.AltitudeFeet, "Altitude in feet", "ft", 3.280839895013123, 4)
        {
        }
        internal static AltitudeFeet Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new AltitudeFeet();
                    }
                }
                return instance;
            }
        }
    }
}
