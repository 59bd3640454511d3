using System;
using System.Drawing;

namespace VelleNix.Units
{
    /// <summary>
    /// Base class for applying equations and conversions to a value of Relative Humidity Percent unit.
    /// </summary>
    public abstract class RelativeHumidity : Unit, ITemp
    {
        #region Temperature Fields
        private double temperature;
        private Temperature temperatureUnit;
        #endregion

        #region Constructor(s)
        /// <summary>
        /// Instantiates an object that provides conversions for the RelativeHumidity class given
        /// the appropriate base unit, unit label and description. 
        /// </summary>
        /// <param name="unitBase">The associated UnitBase for this Unit of measure.</param>
        /// <param name="descriptionResource">Resource String for Description of the unit of measure.</param>
        /// <param name="labelResource">Resource String for label of the unit of measure.</param>
        /// <param name="gain">The number of UnitBase in one of this Unit (for example, in English, there are 12 Inches in a Foot).</param>
        protected RelativeHumidity(UnitBase unitBase, string descriptionResource, string labelResource, double gain)
            : base(UnitType.RelativeHumidity, unitBase, descriptionResource, labelResource, gain, 0, Color.FromArgb(25, 136, 201))
        {
            // Until a caller sets them, conversions assume a temperature of 0 degrees Celsius.
            this.TemperatureUnit = TemperatureC.Instance;
            this.Temperature = 0;
            ConversionTypes.Add(UnitType.AbsoluteHumidity);
            ConversionTypes.Add(UnitType.DewPoint);
        }
        #endregion
        
        #region Temperature Properties

        /// <summary>
        /// Get/Set the Temperature to use when performing relative humidity conversions.
        /// </summary>
        public double Temperature
        {
            get { return temperature; }
            set { temperature = value; }
        }

        /// <summary>
        /// Get/Set the TemperatureUnit to use to measure the temperature used
        /// when performing relative humidity conversions.
        /// </summary>
        public Temperature TemperatureUnit
        {
            get { return temperatureUnit; }
            set { temperatureUnit = value; }
        }
        #endregion

        #region Convert

        /// <summary>
        /// Converts the input value in this units, to the input unit given. This implementation for humidity
        /// is a special case since it expects additional information about the enviromental temperature. This method 
        /// uses the temperature field that is already set, unless the first argument is numeric, in which
        /// case that temperature is used instead.
        /// </summary>
        /// <param name="value">A value[double type]. To be converted from the units of this class, to the input unit given.</param>
        /// <param name="UnitTo">The unit to convert to.</param>
        /// <param name="arguments">
        /// If the second argument is a Unit type[Temperature], it is used as the Temperature unit instead of the
        /// default of C (This is only used in special cases, particularly conversions to Relative Humidity
        /// Percent).
        /// </param>
        /// <exception cref="T:System.ArgumentException">If the conversion is not possible.</exception>
        /// <returns>The converted value.</returns>
        protected override double ConvertSpecial(double value, Unit UnitTo, params Object[] arguments)
        {
            double temp = Temperature;
            double retValue, calTemp;
            // A null TemperatureUnit falls back to Celsius, so the conversion below always has a
            // source unit.
            Unit t = TemperatureUnit == null ? TemperatureC.Instance : TemperatureUnit;

            // A numeric first argument overrides the stored temperature for this call only. A Unit
            // second argument overrides its unit. Neither changes the properties.
            if (arguments.Length > 0)
            {
                if (Extensions.IsNumeric(arguments[0]))
                {
                    temp = Convert.ToDouble(arguments[0]);
                }
                if (arguments.Length > 1 && arguments[1] is Unit)
                {
                    t = (Unit) arguments[1];
                }
            }

            retValue = 0;
            // Both formulas below take the temperature in Celsius, so it is converted before
            // either branch.
            temp = Unit.ConvertLinear(temp, t, TemperatureC.Instance);
            if (UnitTo.Type == UnitType.DewPoint)
            {
                // Calculate Dew Point
                double a = 17.269, b = 237.3, c, d;

                // Log of zero or a negative humidity is undefined, so those inputs give a fixed
                // result of -237.3 C instead of NaN.
                if (value > 0)
                {
                    // At 100% and 20 C, c = 0 + 17.269*20/257.3 = 1.3423 and d =
                    // 237.3*1.3423/(17.269-1.3423) = 20.0, so the dew point equals the air
                    // temperature.
                    c = Math.Log(value/100) + (a*temp/(temp + b));
                    d = (b*c/(a - c));
                }
                else
                {
                    d = -b;
                }

                retValue = Unit.ConvertLinear(d, DewPointDegreesC.Instance, UnitTo);
            }
            else if (UnitTo.Type == UnitType.AbsoluteHumidity)
            {
                //Calculate the Absolute Humidity
                const double P = 0.068;

                // Calculate SVP first.
                retValue = 0.000012676*Math.Pow(temp, 3) - 0.000181457*Math.Pow(temp, 2) +
                           ((((.0118908988187062*temp) + .0722944755765341)));

                // Now use SVP to calculate the Absolute Humidity
                retValue = (retValue*(value/100));
                // At 20 C and 50%, the polynomial gives 0.33894, scaled by humidity to 0.16947,
                // times 18*0.068/(0.08205*293.15) gives 0.0086 after rounding.
                retValue = retValue*18*(P/(0.08205*(temp + 273.15)));
                // Rounds to the nearest 0.0001. Math.Round sends exact midpoints to the even
                // neighbour.
                retValue = Math.Round(retValue/.0001, 0)*.0001;
            }
            else
            {
                throw new ArgumentException(string.Format(Properties.ExceptionsRes.CannotConvertUnitFormat, Description, UnitTo.Description));
            }
            return retValue;
        }

        #endregion
    }
}
