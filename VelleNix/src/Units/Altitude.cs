using VelleNix.Properties;
using System;
using System.Diagnostics.CodeAnalysis;

namespace VelleNix.Units
{
    /// <summary>
    /// Base class that represents an Altitude unit
    /// </summary>
    public abstract class Altitude : Unit
    {
        protected Altitude(UnitBase unitBase, string description, string label, double gain, int roundDigits)
            : base(UnitType.Altitude, unitBase, description, label, gain, 0, roundDigits, System.Drawing.Color.FromArgb(173, 163, 133))
        {
            // Registering AbsolutePressure lets altitude convert to pressure units through
            // ConvertSpecial.
            ConversionTypes.Add(UnitType.AbsolutePressure);
        }

        #region Methods

        /// <summary>
        /// Converts an altitude unit to an absolute pressure unit
        /// </summary>
        /// <param name="value">Value to convert</param>
        /// <param name="UnitTo">Unit to convert</param>
        /// <param name="arguments">Array of additional params</param>
        /// <returns>converted value</returns>
        protected override double ConvertSpecial(double value, Unit UnitTo, params object[] arguments)
        {
            // Only absolute pressure is a valid target. Any other unit type throws
            // ArgumentException.
            if (UnitTo.Type != UnitType.AbsolutePressure)
            {
                throw new ArgumentException(String.Format(ExceptionsRes.CannotConvertUnitFormat, Description, UnitTo.Description), nameof(UnitTo));
            }

            // The formula's constants are per metre.
            double meters = Convert(value, AltitudeMeters.Instance);
            // Standard-atmosphere formula with 101325 Pa at 0 m. For example, 1000 m gives about
            // 89875 Pa. Above about 44331 m the base is negative, and Math.Pow returns NaN.
            double pascals = 101325 * Math.Pow(1 - 0.0000225577 * meters, 5.25588);

            return Unit.ConvertLinear(pascals, PascalsA.Instance, UnitTo);
        }
        
        #endregion
    }
}
