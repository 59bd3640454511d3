using System;
using VelleNix.Properties;

namespace VelleNix.Units
{
    /// <summary>
    /// Absolute pressure.
    /// </summary>
    public abstract class PressureA : Unit
    {
        protected PressureA(UnitBase unitBase, string description, string label, double gain, int roundDigits)
            : base(UnitType.AbsolutePressure, unitBase, description, label, gain, 0, roundDigits, System.Drawing.Color.FromArgb(173, 163, 133))
        {
            // Registering Altitude lets absolute pressure convert to altitude units through
            // ConvertSpecial.
            ConversionTypes.Add(UnitType.Altitude);
        }

        #region Methods (1)

        /// <summary>
        /// Converts the pressure to a unit of <see cref="UnitType.WaterLevel"/> or <see cref="UnitType.Altitude"/>.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="UnitTo">The unit to convert to.</param>
        /// <param name="arguments">Rest parameters.</param>
        /// <returns>The result of the conversion.</returns>
        /// <exception cref="System.ArgumentException">
        /// Thrown when the pressure cannot be converted to <paramref name="UnitTo"/>.
        /// </exception>
        protected override double ConvertSpecial(double value, Unit UnitTo, params object[] arguments)
        {
            if (UnitTo.Type == UnitType.WaterLevel)
            {
                // Water level conversion is defined from PSIA, so the value is normalised there
                // first.
                var result = Convert(value, PSIA.Instance);
                return WaterPSI.Instance.Convert(result, UnitTo);
            }
            else if (UnitTo.Type == UnitType.Altitude) //http://www.engineeringtoolbox.com/air-altitude-pressure-d_462.html
            {
                // The altitude formula below expects pascals.
                var result = Convert(value, PascalsA.Instance);

                // Standard-atmosphere inversion giving metres: 101325 Pa yields 0 m, and about
                // 89875 Pa yields roughly 1000 m. Pressures above 101325 give negative altitude;
                // zero gives about 44331 m.
                return ConvertLinear((Math.Pow((result / 101325), (1 / 5.2558797)) - 1) / -2.25577E-05, AltitudeMeters.Instance, UnitTo);
            }
            else
            {
                // Any other target type is rejected instead of being passed to the base
                // conversion.
                throw new ArgumentException(String.Format(ExceptionsRes.CannotConvertUnitFormat, Description, UnitTo.Description));
            }
        }
        #endregion Methods
    }
}
