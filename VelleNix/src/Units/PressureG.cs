using System;

namespace VelleNix.Units
{
    /// <summary>
    /// Gauge pressure.
    /// </summary>
    public abstract class PressureG : Unit
    {
        protected PressureG(UnitBase unitBase, string description, string label, double gain, int roundDigits)
            : base(UnitType.GagePressure, unitBase, description, label, gain, 0, roundDigits, System.Drawing.Color.FromArgb(173, 163, 133))
        {
        }

        #region Methods (1)

        /// <summary>
        /// Converts the pressure to a unit of <see cref="UnitType.WaterLevel"/>;
        /// other units are left to the base conversion.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="UnitTo">The unit to convert to.</param>
        /// <param name="arguments">Rest parameters.</param>
        /// <returns>The result of the conversion.</returns>
        protected override double ConvertSpecial(double value, Unit UnitTo, params object[] arguments)
        {
            if (UnitTo.Type == UnitType.WaterLevel)
            {
                // Gauge readings go through PSIG before the water conversion, keeping gauge
                // separate from absolute.
                var result = Convert(value, PSIG.Instance);
                return WaterPSI.Instance.Convert(result, UnitTo);
            }

            // Non-water targets fall back to the base behaviour; the extra arguments are not
            // forwarded.
            return base.ConvertSpecial(value, UnitTo);
        }

        #endregion Methods
    }
}
