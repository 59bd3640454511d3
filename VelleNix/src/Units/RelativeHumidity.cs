/*
 * Converts a relative humidity percentage into dew point or absolute humidity. Both results depend
 * on air temperature. The temperature and its unit are stored on the instance and start as 0 in
 * Celsius, and either can be replaced for one call through the ConvertSpecial arguments. The
 * temperature is always brought to Celsius with Unit.ConvertLinear before any formula runs.
 */
using System;
using System.Drawing;
using VelleNix.Configuration;
using VelleNix.Properties;

namespace VelleNix.Units
{
    public abstract class RelativeHumidity : Unit, ITemp
    {
        #region Fields
        private double temp;
        private Temperature tempUnit;
        #endregion

        #region Properties

        public double Temperature
        {
            get { return temp; }
            set { temp = value; }
        }

        public Temperature TemperatureUnit
        {
            get { return this.tempUnit; }
            set { this.tempUnit = value; }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Offset 0 is passed to Unit. AbsoluteHumidity and DewPoint are registered as the only
        /// special conversion targets added here.
        /// </summary>
        protected RelativeHumidity(UnitBase unitBase, string descriptionResource, string labelResource, double gain)
            : base(UnitType.RelativeHumidity, unitBase, descriptionResource, labelResource, gain, 0, Color.FromArgb(25, 136, 201))
        {
            this.TemperatureUnit = TemperatureC.Instance;
            this.Temperature = 0;
            ConversionTypes.Add(UnitType.AbsoluteHumidity);
            ConversionTypes.Add(UnitType.DewPoint);
        }
        #endregion

        #region Methods
        protected override double ConvertSpecial(double value, Unit UnitTo, params object[] arguments)
        {
            double temp = this.Temperature;
            // If TemperatureUnit was set to null, Celsius is used.
            Unit tempUnit = TemperatureUnit ?? TemperatureC.Instance;

            // check for "passed-in" settings
            if (arguments.Length > 0)
            {
                // passed in temperature setting
                if (arguments[0].IsNumeric()) { temp = System.Convert.ToDouble(arguments[0]); }

                // arguments[1] replaces the stored unit only when it is a Unit; any other object
                // is ignored.
                if (arguments.Length > 1 && arguments[1] is Unit) { tempUnit = (Unit)arguments[1]; }
            }

            double returnValue = 0;

            // convert setting to celcius
            temp = Unit.ConvertLinear(temp, tempUnit, TemperatureC.Instance);

            if (UnitTo.Type == UnitType.DewPoint)
            {
                double b = 17.269;
                double c = 237.3;

                double igam, tdp;

                if (value > 0)
                {
                    // Worked example: for 50 % at 20 °C, ln(0.5) = -0.6931 and 17.269*20/257.3 =
                    // 1.3423, so igam = 0.6492. Then tdp = 237.3*0.6492/16.6198, which is about
                    // 9.27 °C.
                    igam = Math.Log(value / 100) + b * temp / (temp + c);
                    tdp = c * igam / (b - igam);
                }
                else
                {
                    // A value of zero or below would make the logarithm undefined, so the dew
                    // point is pinned at -237.3 °C.
                    tdp = -c;
                }

                returnValue = Unit.ConvertLinear(tdp, DewPointDegreesC.Instance, UnitTo);
            }
            else if (UnitTo.Type == UnitType.AbsoluteHumidity)
            {
                // A cubic in Celsius is scaled by the humidity fraction. It is then multiplied by
                // a factor inversely proportional to temp + 273.15 and rounded to the nearest
                // 0.0001.
                returnValue = 1.2676E-05 * Math.Pow(temp, 3) - 0.000181457 * Math.Pow(temp, 2) + 0.0118908988187062 * temp + 0.0722944755765341;
                returnValue *= value / 100;
                returnValue = returnValue * 18 * (0.068 / (0.08205 * (temp + 273.15)));
                returnValue = Math.Round(returnValue / 0.0001, 0) * 0.0001;
            }
            else
            {
                // Every target type other than the two above is rejected.
                throw new ArgumentException(string.Format(ExceptionsRes.CannotConvertUnitFormat, Description, UnitTo.Description));
            }

            return returnValue;
        }
        #endregion
    }
}
