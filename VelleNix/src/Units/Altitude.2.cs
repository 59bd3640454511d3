using System;

namespace VelleNix.Units
{
    /// <summary>
    /// Defines the methods and properties common to altitude units.
    /// </summary>
    public abstract class Altitude : Unit
    {
        /// <summary>
        /// Performs conversions between altitude and air pressure.
        /// </summary>
        /// <param name="value">The value, in the current unit, to convert.</param>
        /// <param name="UnitTo">The unit to convert to.</param>
        /// <param name="arguments">Multiple measurements for certain complex conversions.</param>
        /// <returns>The converted measurement value.</returns>
        protected override double ConvertSpecial(double value, Unit UnitTo, params object[] arguments)
        {
            // Only absolute pressure is a valid target. Any other unit type throws
            // ArgumentException with the parameter name UnitTo.
            if (UnitTo.Type != UnitType.AbsolutePressure)
            {
                throw new ArgumentException(string.Format(Properties.ExceptionsRes.CannotConvertUnitFormat, Description, UnitTo.Description), nameof(UnitTo));
            }

            // Convert to meters.
            double meters = Convert(value, AltitudeMeters.Instance);

            // Uses the standard-atmosphere barometric formula and returns pascals. For example, 0
            // m gives 101325 Pa and 1000 m gives about 89875 Pa. Above roughly 44331 m the base
            // goes negative and Math.Pow returns NaN.
            double pressure = 101325.0 * Math.Pow(1.0 - (2.25577E-05 * meters), 5.25588);

            // Convert from pascals to the new unit.
            return Unit.ConvertLinear(pressure, PascalsA.Instance, UnitTo);
        }
    }
}
