using System;
using System.Drawing;
using VelleNix.Resources;

namespace VelleNix
{
    /// <summary>
    /// A collection of measurement units that relate to Relative Humidity
    /// </summary>
    abstract class RelativeHumidity : Unit, ITemp
    {
        #region Members

        double _temp = 0;
        Temperature _tempUnit;

        #endregion
        #region Constructors

        /// <summary>
        /// Relative Humidity Constructor
        /// </summary>
        /// <param name="unitBase">Base type for this unit</param>
        /// <param name="description">Description of the unit</param>
        /// <param name="label">Label of the unit</param>
        /// <param name="gain">Scale factor between this unit and the base unit</param>
        protected RelativeHumidity(UnitBase unitBase, String description, String label, double gain)
            : base(UnitType.RelativeHumidity, unitBase, description, label, gain, 0, Color.FromArgb(25, 136, 201))
        {
        }

        #endregion
        #region Inherited Members

        /// <summary>
        /// Called on the base unit to convert to a specific unit from this unit to a different measurement type unit
        /// </summary>
        /// <param name="value">The value to be converted</param>
        /// <param name="UnitTo">The unit to convert the value to</param>
        /// <returns>A double value that has been converted from the base unit to the specified unit</returns>
        protected override double ConvertSpecial(double value, Unit UnitTo)
        {
            double res = 0.0;
            // The formulas below work in degrees Celsius, so the stored Temperature is converted
            // to Celsius into a local copy before use.
            double Temperature = Unit.ConvertLinear(this.Temperature, TemperatureUnit, TemperatureC.Instance);

            // Only dew point and absolute humidity are reachable from relative humidity. Any other
            // target type throws below.
            if (UnitTo.Type == UnitType.DewPoint)
            {
                double m = 17.269;
                double T0 = 237.3;
                double Td2;
                double Tn;

                // The log is undefined at 0 %RH and below, so a non-positive humidity skips the
                // formula and takes -T0, that is -237.3 ºC.
                if (value > 0)
                {
                    // Magnus-form dew point. For 50 %RH at 20 ºC, ln(0.5) = -0.693 and
                    // 17.269*20/257.3 = 1.342, so Tn = 0.649 and Td = 237.3*0.649/(17.269-0.649) ≈
                    // 9.27 ºC.
                    Tn = Math.Log(value / 100) + (m * Temperature / (Temperature + T0));
                    Td2 = (T0 * Tn) / (m - Tn);
                }
                else
                    Td2 = -T0;

                // Doubling, rounding and halving snaps to half degrees, so 9.27 becomes 18.54,
                // then 19, then 9.5.
                Td2 = Math.Round(Td2 * 2, 0) / 2; //round to nearest 0.5

                // Td2 is in Celsius, so it goes through the Celsius dew point unit to reach
                // whichever dew point unit was asked for.
                res = Unit.ConvertLinear(Td2, DewPointDegreesC.Instance, UnitTo);
            }
            else if (UnitTo.Type == UnitType.AbsoluteHumidity)
            {
                // This cubic in Celsius is scaled by the humidity fraction and the temperature
                // term below.
                res = (1.2676E-05 * Math.Pow(Temperature, 3)) - (0.000181457 * Math.Pow(Temperature, 2)) + (0.0118908988187062 * Temperature) + 0.0722944755765341;
                res = res * (value / 100);
                res = res * 18d * (0.068 / (.08205 * (Temperature + 273.15)));
                // The result is rounded to four decimal places.
                res = (Math.Round(res / 0.0001, 0) * 0.0001);
            }
            else
                throw new ArgumentException(Translations.CannotConvert + " " + Translations.RelativeHumidity + " to " + UnitTo.Description, "UnitTo");

            return res;
        }
        #endregion

        /// <summary>
        /// Temperature vale used for conversion math
        /// </summary>
        public double Temperature
        {
            get { return _temp; }
            set { _temp = value; }
        }
        /// <summary>
        /// Temperature units of the Temperature
        /// </summary>
        public Temperature TemperatureUnit
        {
            get { return _tempUnit; }
            set { this._tempUnit = value; }
        }
    }
}
